/*
 * Backs the edit page for one hazard identification and risk assessment record. OnGet decodes the
 * id, loads the hazard statement with its ratings, classifications, assessors, control measures
 * and tags, and copies the two control-measure lists and the tag list into HiraSession. The AJAX
 * handlers then add, edit, fetch and soft-delete entries in those session lists and return the
 * non-obsolete rows as JSON. Nothing reaches the database until OnPost saves the statement and
 * writes every session control measure, and only the new or obsolete tags, under the returned
 * record id. Other handlers delete the record or its documents, resolve employee codes, return
 * Azure file links and build a PDF report request.
 */
#region Directives
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using System;


using System.Net.Http;

using System.Collections.Generic;

using System.Data;

using System.IO;

using System.Linq;

using System.Threading.Tasks;

using Microsoft.AspNetCore.Http;

using Microsoft.AspNetCore.Mvc;

using Microsoft.AspNetCore.Mvc.Rendering;

using Microsoft.AspNetCore.StaticFiles;

using Microsoft.Extensions.Configuration;

using Microsoft.Extensions.Options;

using Microsoft.AspNetCore.Hosting;

using Microsoft.Azure.Storage;

using Microsoft.Azure.Storage.Blob;

using Newtonsoft.Json;


using LordeFen.Core.Common;

using LordeFen.Core.Business.Safety.HiraBE;

using LordeFen.Core.Framework.BaseFrameworkBE;

using LordeFen.Infrastructure.Helper;


using LordeFen.SessionHelper;

using LordeFen.Web.Pages.Pages;

using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Infrastructure.Business.Safety.HiraDA;
using LordeFen.Core;

using Microsoft.Data.SqlClient;

using LordeFen.Web.Controllers;
using LordeFen.Infrastructure.Framework.UtilityDA;
#endregion

namespace LordeFen.Web.Pages.Pages.Safety.Hira
{
    #region "'Class"
    /// <summary>
    /// Each request builds a fresh instance, so state that must survive between the AJAX handlers
    /// and OnPost lives in HiraSession rather than in these properties.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        #region "Constructor"
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), so the helper
        /// properties below use this value rather than the injected options passed to the base
        /// constructor.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration _configuration;
        /// <summary>
        /// env and Environment come from two separate constructor parameters of the same type; env
        /// is the one read for WebRootPath when deleting local documents and the one passed to
        /// CommonHira.
        /// </summary>
        readonly IWebHostEnvironment env;
        readonly IWebHostEnvironment Environment;
        public readonly IHttpContextAccessor _context;
        readonly IHttpContextAccessor httpContextAccessor;
        /// <summary>
        /// DocumentPath is the root folder for the "Different Drive" upload mode and
        /// StorageConnection the Azure storage account string; both are read once from the
        /// appSettings section and are null when the key is absent.
        /// </summary>
        public readonly String DocumentPath;
        public readonly String StorageConnection;

        /// <summary>
        /// Any exception here is logged and swallowed, so a failure in building the connection
        /// string, the title or the permissions leaves the later fields unset while the page object
        /// is still created.
        /// </summary>
        public UpdateModel(IWebHostEnvironment _env, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.AspNetCore.Hosting.IWebHostEnvironment webHostEnvironment, IConfiguration configuration)
         : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.SafetyScreenId.Incident.Hira, strConnectionString);
                // Permissions are computed once per request here, so AllowDelete is already set
                // when OnPostDelete checks it.
                GetPermissions();
                _configuration = configuration;


                env = _env;
                Environment = webHostEnvironment;
#pragma warning disable CS8601, CS8604
                // The configuration indexer returns null for a missing key, which is why the
                // nullable warnings are suppressed around these reads.
                StorageConnection = configuration["appSettings:StorageConnection"];
                DocumentPath = configuration["appSettings:DocumentPath"];
#pragma warning restore CS8601, CS8604


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Each read of these helper properties, and of commonFunction, ClConn and helperObj below,
        /// creates a new data-access object over the same connection string; nothing is cached, so
        /// repeated uses in one handler each construct their own instance.
        /// </summary>
        public HiraDB HiraDB
        {
            get { return new HiraDB(strConnectionString); }
        }

        public CommonHira CommonHira
        {
            get { return new CommonHira(env, strConnectionString, _configuration); }
        }

        public CommonUtilityDB CommonUtilityDB
        {
            get
            {
                return new CommonUtilityDB(strConnectionString);
            }

        }
        /// <summary>
        /// Screen title resolved in the constructor from the HIRA screen id.
        /// </summary>
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public int[] ClassificationIds { get; set; }
        public int[] SubClassificationIds { get; set; }
        public List<SelectListItem> ClassificationsList { get; set; }
        public List<SelectListItem> SubClassificationsList { get; set; }
        public List<SelectListItem> DepartmentList { get; set; }
        public List<SelectListItem> LocationList { get; set; }


        /// <summary>
        /// Bound from the posted form; the SelectListItem lists around them are not bound, so
        /// BindDropdowns must refill them before any Page() result.
        /// </summary>
        [BindProperty]
        public long[] AvailableEmployeeIds { get; set; }
        [BindProperty]
        public long[] AdditionalEmployeeIds { get; set; }
        public List<SelectListItem> EmployeeList { get; set; }
        public List<SelectListItem> AssessedByList { get; set; }
        public List<SelectListItem> ApprovedByList { get; set; }
        [BindProperty]
        public HiraHazardStatement HiraHazardStatement { get; set; }
        [BindProperty]
        public HiraControlMeasures? HiraAvailableControlMeasure { get; set; }
        [BindProperty]
        public List<HiraControlMeasures> HiraAvailableControlMeasures { get; set; }
        [BindProperty]
        public HiraControlMeasures? HiraAdditionalControlMeasure { get; set; }
        [BindProperty]
        public List<HiraControlMeasures>? HiraAdditionalControlMeasures { get; set; }
        [BindProperty]
        public List<Tag> TagsList { get; set; }
        /// <summary>
        /// Carries assessor and reviewer ids and codes apart from the statement; OnPost takes the
        /// ids from here, not from HiraHazardStatement.
        /// </summary>
        [BindProperty]
        public AssessedReviwedBy AssessedApprovedBy { get; set; }
        public List<long> deleteEmployeesId { get; set; }
        public int DataId { get; set; }

        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, _configuration); }
        }

        public clConn ClConn
        {
            get { return new clConn(strConnectionString); }
        }

        Helper helperObj
        {
            get
            {
                return new Helper(strConnectionString);
            }
        }

        /// <summary>
        /// Comma-joined recommendation texts for the selected sub-classifications, filled only when
        /// the record has sub-classifications.
        /// </summary>
        [BindProperty]
        public string? Recommendation { get; set; }
        #endregion
        /// <summary>
        /// AllowEdit is driven by the Create permission of the HIRA task and AllowDelete by
        /// CanDelete; both depend on the current user's security context.
        /// </summary>
        private void GetPermissions()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Incident.Hira, BaseFrameworkBE.PermissionType.Create);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Incident.Hira, BaseFrameworkBE.PermissionType.CanDelete);
        }
        #region "Methods"

        /// <summary>
        /// The id arrives encoded and is decoded first. A non-numeric result makes Convert.ToInt32
        /// throw, which is logged, and the page renders with no record and no dropdowns; zero or
        /// negative ids skip loading in the same way.
        /// </summary>
        public async System.Threading.Tasks.Task OnGet(string id)
        {
            try
            {
                id = LordeFen.Core.Common.Common.Decode(id);
                if (Convert.ToInt32(id) > 0)
                {
                    // GetHiraData must run first because BindDropdowns reads
                    // HiraHazardStatement.ClassificationIdList to filter the sub-classifications.
                    await GetHiraData(id);
                    await BindDropdowns();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }


        }
        /// <summary>
        /// Loads one record through the list query, passing a filter with only Id set, the other
        /// criteria empty, and a date window from the SQL datetime minimum to DateTime.MaxValue,
        /// scoped to the user's org and store location. It also overwrites the three HiraSession
        /// lists, so calling it discards any unsaved edits made through the AJAX handlers.
        /// </summary>
        private async Task GetHiraData(string id)
        {
            HiraHazardStatement = new HiraHazardStatement();
            AssessedApprovedBy = new AssessedReviwedBy();
            HiraHazardStatement.Id = Convert.ToInt32(id);
            HiraHazardStatement.ClassificationIds = new List<int>().ToArray();
            HiraHazardStatement.SubClassificationIds = new List<int>().ToArray();
            HiraHazardStatement.AssessedByIds = "";
            HiraHazardStatement.ReviewedByIds = "";
            HiraHazardStatement.ReferenceId = "";
            // SqlDateTime.MinValue is round-tripped through a string to get a DateTime at the SQL
            // datetime lower bound, since DateTime.MinValue lies below what that SQL type accepts.
            HiraHazardStatement.FromDate = DateTime.Parse(System.Data.SqlTypes.SqlDateTime.MinValue.ToString());
            HiraHazardStatement.ToDate = DateTime.MaxValue;
            var OrgId = Convert.ToInt32(SecuritySession.UserProfile.OrgId);
            var LocationId = Convert.ToInt32(SecuritySession.UserProfile.StoreLocationId);
            var GetHiraDetail = await HiraDB.GetHiraHazardStatementList(HiraHazardStatement, LocationId, OrgId);
            var Hira = GetHiraDetail;
            // FirstOrDefault yields null when no row comes back; the next line then throws, and
            // the caller's catch logs it.
            HiraHazardStatement = Hira.FirstOrDefault();

            // The X and Y ratings are concatenated as digits to form an enum value: X=3 and Y=4
            // give "34", then 34, whose RiskRatingEnum member name, with underscores turned into
            // slashes, is appended after " - " to the stored rating text. A pair with no matching
            // member makes GetName return null and Replace throw.
            int ids = Convert.ToInt32((HiraHazardStatement.RiskRatingX.ToString()) + (HiraHazardStatement.RiskRatingY.ToString()));
            string rating = Enum.GetName(typeof(RiskRatingEnum), ids);
            HiraHazardStatement.RiskRating = HiraHazardStatement.RiskRating + " - " + rating.Replace("_", "/");

            // Same composition for the residual rating, built from its own X and Y values.
            int residualIds = Convert.ToInt32((HiraHazardStatement.ResidualRiskRatingX.ToString()) + (HiraHazardStatement.ResidualRiskRatingY.ToString()));
            string residualRating = Enum.GetName(typeof(RiskRatingEnum), residualIds);
            HiraHazardStatement.ResidualRiskRating = HiraHazardStatement.ResidualRiskRating + " - " + residualRating.Replace("_", "/");

            // Stored ids come as a comma-separated string such as "2,5", which becomes the array
            // {2, 5} that the multi-select binds to; a null string leaves an empty array, and an
            // empty or non-numeric item makes Convert.ToInt32 throw.
            HiraHazardStatement.ClassificationIds = new List<int>().ToArray();
            if (HiraHazardStatement.ClassificationIdList != null)
            {
                HiraHazardStatement.ClassificationIds = HiraHazardStatement.ClassificationIdList.Split(',').Select(n => Convert.ToInt32(n)).ToArray();
            }
            HiraHazardStatement.SubClassificationIds = new List<int>().ToArray();
            if (HiraHazardStatement.SubClassificationIdList != null)
            {
                HiraHazardStatement.SubClassificationIds = HiraHazardStatement.SubClassificationIdList.Split(',').Select(n => Convert.ToInt32(n)).ToArray();
                // Recommendations are looked up with the raw comma-separated sub-classification
                // string and joined with ", " for display.
                var list = await HiraDB.GetHiraSubClassificationRecommendationList(HiraHazardStatement.SubClassificationIdList);
                Recommendation = String.Join(", ", list.Select(r => r.Text).ToArray());
            }
            // Assessor and reviewer data are copied only when ids exist, leaving
            // AssessedApprovedBy's fields at their defaults otherwise.
            if (!String.IsNullOrEmpty(HiraHazardStatement.AssessedByIds))
            {
                AssessedApprovedBy.AssessedByIds = HiraHazardStatement.AssessedByIds;
                AssessedApprovedBy.AssessedEmployeeCode = HiraHazardStatement.AssessedEmployeeCode;
            }
            if (!String.IsNullOrEmpty(HiraHazardStatement.ReviewedByIds))
            {
                AssessedApprovedBy.ReviewedByIds = HiraHazardStatement.ReviewedByIds;
                AssessedApprovedBy.ReviewedEmployeeCode = HiraHazardStatement.ReviewedEmployeeCode;
            }
            // The last argument selects the measure type: 1 loads available controls here and 2
            // loads additional ones below, with 0 as the first argument in both calls.
            HiraAvailableControlMeasures = await HiraDB.GetHiraControlMeasures(0, HiraHazardStatement.Id, 1);

            HiraAvailableControlMeasures = HiraAvailableControlMeasures.Select(c =>
            {
                // ResponsibleEmployeeIds is a comma-separated string expanded into the long array
                // the employee multi-select uses, e.g. "7,12" becomes {7, 12}; when the string is
                // null the existing array is kept.
                c.ResponsibleEmployeeId = c.ResponsibleEmployeeIds != null ? c.ResponsibleEmployeeIds.Split(',', StringSplitOptions.None).Select(n => Convert.ToInt64(n)).ToArray() : c.ResponsibleEmployeeId;
                return c;
            }).ToList();

            HiraAdditionalControlMeasures = await HiraDB.GetHiraControlMeasures(0, HiraHazardStatement.Id, 2);
            HiraAdditionalControlMeasures = HiraAdditionalControlMeasures.Select(c =>
            {
                DateTime timeValue;
                // ActionDate comes back as text: a parsable value is reformatted as dd/MM/yyyy,
                // the sentinel value compared on the next line becomes blank, and unparsable text
                // is blanked too, so the form shows either a real date or nothing.
                if (DateTime.TryParse(c.ActionDate, out timeValue))
                    c.ActionDate = timeValue.ToString("dd/MM/yyyy") == "01/01/1900" ? "" : timeValue.ToString("dd/MM/yyyy");
                else
                    c.ActionDate = "";
                c.ResponsibleEmployeeId = c.ResponsibleEmployeeIds != null ? c.ResponsibleEmployeeIds.Split(',', StringSplitOptions.None).Select(n => Convert.ToInt64(n)).ToArray() : c.ResponsibleEmployeeId;
                return c;
            }).ToList();

            TagsList = await HiraDB.GetHiraTags(HiraHazardStatement.Id);

            // These session lists become the working copies that the AJAX handlers edit and OnPost
            // saves.
            HiraSession.HiraAvailableControlMeasuresList = HiraAvailableControlMeasures;
            HiraSession.HiraAdditionalControlMeasuresList = HiraAdditionalControlMeasures;
            HiraSession.HiraTagsList = TagsList;
            HiraAvailableControlMeasure = new HiraControlMeasures();
            HiraAdditionalControlMeasure = new HiraControlMeasures();

        }
        /// <summary>
        /// Saves the posted statement, and only when the save returns a positive id does it attach
        /// any uploaded file and write the session control measures and tags under that id.
        /// Exceptions are logged, and every path rebinds the dropdowns and returns the page rather
        /// than redirecting.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                Int32 result;
                Boolean IsSpecialCharacterAllowInAttachment;
                HiraHazardStatement hiraHazardStatement = new HiraHazardStatement();
                // The ! operators assume the form posted the statement and these text fields; a
                // missing one throws and the catch logs it. TrimStart removes only leading
                // whitespace.
                hiraHazardStatement.Id = HiraHazardStatement!.Id;
                hiraHazardStatement.HazardDescription = HiraHazardStatement.HazardDescription!.TrimStart();
                hiraHazardStatement.HazardRisk = HiraHazardStatement.HazardRisk!.TrimStart();
                // LocationId on the object is set to 0; the user's store location is passed to the
                // save call separately.
                hiraHazardStatement.LocationId = 0;
                hiraHazardStatement.ReferenceId = HiraHazardStatement.ReferenceId!.TrimStart();
                hiraHazardStatement.ReviewFrequency = HiraHazardStatement.ReviewFrequency;
                hiraHazardStatement.RiskRatingX = HiraHazardStatement.RiskRatingX;
                hiraHazardStatement.RiskRatingY = HiraHazardStatement.RiskRatingY;
                hiraHazardStatement.ResidualRiskRatingX = HiraHazardStatement.ResidualRiskRatingX;
                hiraHazardStatement.ResidualRiskRatingY = HiraHazardStatement.ResidualRiskRatingY;
                hiraHazardStatement.RiskSource = HiraHazardStatement.RiskSource!.TrimStart();
                hiraHazardStatement.RiskImpact = HiraHazardStatement.RiskImpact!.TrimStart();
                hiraHazardStatement.WhoHarmed = HiraHazardStatement.WhoHarmed!.TrimStart();
                hiraHazardStatement.Status = HiraHazardStatement.Status;
                hiraHazardStatement.Emergency = HiraHazardStatement.Emergency;
                hiraHazardStatement.Department = HiraHazardStatement.Department;
                // Selected ids are flattened back into the comma-separated form that the load path
                // splits, e.g. {2, 5} becomes "2,5"; an empty selection gives an empty string.
                hiraHazardStatement.ClassificationIdList = string.Join(',', HiraHazardStatement.ClassificationIds.ToList());
                hiraHazardStatement.SubClassificationIdList = string.Join(',', HiraHazardStatement.SubClassificationIds.ToList());
                hiraHazardStatement.AssessedByIds = AssessedApprovedBy.AssessedByIds;
                hiraHazardStatement.ReviewedByIds = AssessedApprovedBy.ReviewedByIds;
                hiraHazardStatement.ReviewDate = HiraHazardStatement.ReviewDate;
                int? OrgId = SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile.UserId;                
                int? LocationId = SecuritySession.UserProfile.StoreLocationId;
                // The org-level configuration value is read directly and converted to a Boolean;
                // when it is true, the statement and all three session lists are checked with
                // HasSpecialCharacters before anything is saved.
                IsSpecialCharacterAllowInAttachment = Convert.ToBoolean(helperObj.GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId, 0, "Security.IsSpecialCharacterAllowInAttachment"));
                if(IsSpecialCharacterAllowInAttachment == true)
                {
                    if (LordeFen.Core.Common.Common.HasSpecialCharacters(hiraHazardStatement) || LordeFen.Core.Common.Common.HasSpecialCharacters(HiraSession.HiraAvailableControlMeasuresList)
                        || LordeFen.Core.Common.Common.HasSpecialCharacters(HiraSession.HiraAdditionalControlMeasuresList) || LordeFen.Core.Common.Common.HasSpecialCharacters(HiraSession.HiraTagsList))
                    {
                        // The early return rebinds the dropdowns because they are not posted back,
                        // and the page would otherwise render with empty lists.
                        TempData["ErrorMessage"] = "Special characters are not allowed in input.";
                        await BindDropdowns();
                        return Page();
                    }
                }
               
                // A positive result is taken as the saved record's id and drives all follow-up
                // writes; zero or a negative value skips them and sets no message.
                result = await HiraDB.HiraHazardStatementSave(hiraHazardStatement, LocationId, OrgId!.Value, UserId);
                if (result > 0)
                {
                    var fileName = "";
                    // The file path kept in session under "FilePath" is read once and removed so
                    // it is not attached again on a later save; when there is none, UploadFile is
                    // still called with an empty name.
                    if (HttpContext.Session.GetString("FilePath") != null)
                    {
                        fileName = HttpContext.Session.GetString("FilePath");
                        HttpContext.Session.Remove("FilePath");
                    }

                    /** Attachment **/
                    var responseUpload = await CommonHira.UploadFile(fileName, result, OrgId!.Value, UserId!.Value, false);

                    // Available and additional measures are merged into one list, and each entry
                    // is stamped with the saved id, including entries flagged IsObsolete, so the
                    // save call receives them as well as edits and additions.
                    var List = new List<HiraControlMeasures>();
                    List.AddRange(HiraSession.HiraAvailableControlMeasuresList);
                    List.AddRange(HiraSession.HiraAdditionalControlMeasuresList);
                    List = List.Select(c =>
                    {
                        c.HiraHazardId = result;
                        return c;
                    }).ToList();
                    await HiraDB.HiraControlMeasuresSave(List, UserId);

                    var TagsList = new List<Tag>();
                    TagsList.AddRange(HiraSession.HiraTagsList);
                    // Unlike control measures, only tags flagged new or obsolete are sent;
                    // unchanged loaded tags are left out.
                    TagsList = TagsList.Where(c => c.IsNew || c.IsObsolete).Select(c => { c.HiraHazardId = result; return c; }).ToList();
                    await HiraDB.HiraTagsSave(TagsList, UserId);

                    TempData["Message"] = "Save Successfully";
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            await BindDropdowns(); return Page();

        }
        #endregion
        /// <summary>
        /// Adds or edits one available control measure in the session list. A posted Id of 0, or no
        /// session list, creates a new entry flagged IsNew; otherwise every entry with the matching
        /// Id is overwritten with the posted values. The response is the non-obsolete entries.
        /// </summary>
        public async Task<IActionResult> OnPostAddAvailableControlMeasure([FromBody]object formData)
        {
            // formData is the raw JSON body; its text is mapped onto the entity by Newtonsoft.
            HiraControlMeasures data = JsonConvert.DeserializeObject<HiraControlMeasures>(formData.ToString());
            List<long> deleteEmployeesId = new List<long>();
            var List = new List<HiraControlMeasures>();
            if (HiraSession.HiraAvailableControlMeasuresList != null)
            {
                List = HiraSession.HiraAvailableControlMeasuresList;
            }

            if (HiraSession.HiraAvailableControlMeasuresList != null && data.Id != 0)
            {
                List = HiraSession.HiraAvailableControlMeasuresList;
                var emp = List.FirstOrDefault(x => x.Id == data.Id);
                List<long> deleteEmp = emp.ResponsibleEmployeeId.ToList();
                var newlist = data.ResponsibleEmployeeId;
                // Select with ToList runs only for its side effect: the lambda mutates each
                // matching entry in place, and the projected list is discarded.
                List.Where(x => x.Id == data.Id).Select(c =>
                {
                    c.ControlMeasureType = (short)1;
                    c.ControlType = data.ControlType;
                    c.ControlDescription = data.ControlDescription;
                    c.ResponsibleEmployeeId = data.ResponsibleEmployeeId;
                    c.ResponsibleEmployeeIds = data.ResponsibleEmployeeIds;
                    c.EmployeeName = data.EmployeeName;
                    c.HiraHazardId = data.HiraHazardId;
                    c.EmployeeCode = data.EmployeeName;
                    return c;
                }).ToList();
            }
            else
            {
                // New ids are the session count plus one, counting obsolete entries: a missing or
                // empty list gives 1, and a list of three entries, one of them deleted, gives 4.
                HiraControlMeasures hiraControlMeasures = new HiraControlMeasures
                {
                    Id = HiraSession.HiraAvailableControlMeasuresList == null ? 1 : HiraSession.HiraAvailableControlMeasuresList.Count + 1,
                    ControlMeasureType = (short)1,
                    ControlType = data.ControlType,
                    ControlDescription = data.ControlDescription,
                    ResponsibleEmployeeId = data.ResponsibleEmployeeId,
                    ResponsibleEmployeeIds = data.ResponsibleEmployeeIds,
                    EmployeeName = data.EmployeeName,
                    HiraHazardId = data.HiraHazardId,
                    EmployeeCode = data.EmployeeName,
                    IsNew = true
                };
                List.Add(hiraControlMeasures);
            }
            // The list is stored back in HiraSession so the next handler request sees the change.
            HiraSession.HiraAvailableControlMeasuresList = null;
            HiraSession.HiraAvailableControlMeasuresList = List;
            return new JsonResult(HiraSession.HiraAvailableControlMeasuresList.FindAll(item => item.IsObsolete == false).ToList());
        }
        /// <summary>
        /// Follows the same add-or-edit rule as the available-measure handler, for type 2 measures,
        /// which also carry an ActionDate.
        /// </summary>
        public async Task<IActionResult> OnPostAddAdditionalControlMeasure([FromBody]object formData)
        {
            HiraControlMeasures data = JsonConvert.DeserializeObject<HiraControlMeasures>(formData.ToString());
            List<long> deleteEmployeesId = new List<long>();
            var List = new List<HiraControlMeasures>();
            if (HiraSession.HiraAdditionalControlMeasuresList != null)
            {
                List = HiraSession.HiraAdditionalControlMeasuresList;
            }
            if (HiraSession.HiraAdditionalControlMeasuresList != null && data.Id != 0)
            {
                List = HiraSession.HiraAdditionalControlMeasuresList;
                var emp = List.FirstOrDefault(x => x.Id == data.Id);
                List<long> deleteEmp = emp.ResponsibleEmployeeId.ToList();
                var newlist = data.ResponsibleEmployeeId;
                List.Where(x => x.Id == data.Id).Select(c =>
                {
                    c.ControlMeasureType = (short)2;
                    c.ControlType = data.ControlType;
                    c.ControlDescription = data.ControlDescription;
                    c.ResponsibleEmployeeId = data.ResponsibleEmployeeId;
                    c.EmployeeName = data.EmployeeName;
                    c.HiraHazardId = data.HiraHazardId;
                    c.ActionDate = data.ActionDate;
                    return c;
                }).ToList();
            }
            else
            {
                HiraControlMeasures hiraControlMeasures = new HiraControlMeasures
                {
                    Id = HiraSession.HiraAdditionalControlMeasuresList == null ? 1 : HiraSession.HiraAdditionalControlMeasuresList.Count + 1,
                    ControlMeasureType = (short)2,
                    ControlType = data.ControlType,
                    ControlDescription = data.ControlDescription,
                    ResponsibleEmployeeId = data.ResponsibleEmployeeId,
                    ResponsibleEmployeeIds = data.ResponsibleEmployeeIds,
                    EmployeeName = data.EmployeeName,
                    HiraHazardId = data.HiraHazardId,
                    ActionDate = data.ActionDate,
                    IsNew = true
                };
                List.Add(hiraControlMeasures);
            }
            HiraSession.HiraAdditionalControlMeasuresList = null;
            HiraSession.HiraAdditionalControlMeasuresList = List;
            return new JsonResult(HiraSession.HiraAdditionalControlMeasuresList.FindAll(item => item.IsObsolete == false).ToList());
        }
        /// <summary>
        /// ControlMeasureId in the posted JSON picks the list: 1 targets available measures and any
        /// other value the additional ones. Matching entries are only flagged IsObsolete, not
        /// removed, so they still reach HiraControlMeasuresSave in OnPost while dropping out of the
        /// returned rows.
        /// </summary>
        public IActionResult OnPostDeleteControlMeasure([FromBody]object formData)
        {
            HiraControlMeasures data = JsonConvert.DeserializeObject<HiraControlMeasures>(formData.ToString());
            if (data.ControlMeasureId == 1)
            {
                var List = HiraSession.HiraAvailableControlMeasuresList;
                List.Where(x => x.Id == data.Id).ToList().ForEach(i => i.IsObsolete = true);
                HiraSession.HiraAvailableControlMeasuresList = List;
                return new JsonResult(HiraSession.HiraAvailableControlMeasuresList.FindAll(item => item.IsObsolete == false));
            }
            else
            {
                var List = HiraSession.HiraAdditionalControlMeasuresList;
                List.Where(x => x.Id == data.Id).ToList().ForEach(i => i.IsObsolete = true);
                HiraSession.HiraAdditionalControlMeasuresList = List;
                return new JsonResult(HiraSession.HiraAdditionalControlMeasuresList.FindAll(item => item.IsObsolete == false));
            }
        }
        /// <summary>
        /// Returns the entry with the posted Id from the chosen list, obsolete or not, wrapped as {
        /// data = ... }; data is null when no entry matches. The dynamic JSON values are cast to
        /// int for the comparisons.
        /// </summary>
        public IActionResult OnPostGetControlMeasure([FromBody]object formData)
        {
            dynamic data = JsonConvert.DeserializeObject(formData.ToString());
            List<HiraControlMeasures> list;
            if ((int)data.ControlMeasureId == 1)
            {
                list = HiraSession.HiraAvailableControlMeasuresList.ToList();
            }
            else
            {
                list = HiraSession.HiraAdditionalControlMeasuresList.ToList();
            }
            var obj = list.FirstOrDefault(x => x.Id == (int)data.Id);
            return new JsonResult(new { data = obj });
        }
        /// <summary>
        /// Adds or renames a tag in the session list by the same rule as control measures: Id 0, or
        /// no list, creates a new IsNew tag with a count-plus-one id; otherwise matching tags take
        /// the posted name.
        /// </summary>
        public IActionResult OnPostAddTag([FromBody]object formData)
        {
            dynamic data = JsonConvert.DeserializeObject(formData.ToString());
            List<int> deleteEmployeesId = new List<int>();
            var List = new List<Tag>();
            if (HiraSession.HiraTagsList != null)
            {
                List = HiraSession.HiraTagsList;
            }
            if (HiraSession.HiraTagsList != null && data.Id != 0)
            {
                List = HiraSession.HiraTagsList;
                List.Where(x => x.Id == (int)data.Id).Select(c =>
                {
                    c.TagName = (string)data.Tag;
                    return c;
                }).ToList();
            }
            else
            {
                Tag tag = new Tag
                {
                    Id = HiraSession.HiraTagsList == null ? 1 : HiraSession.HiraTagsList.Count + 1,
                    TagName = data.Tag,
                    IsNew = true
                };
                List.Add(tag);
            }
            HiraSession.HiraTagsList = null;
            HiraSession.HiraTagsList = List;
            return new JsonResult(HiraSession.HiraTagsList.FindAll(item => item.IsObsolete == false).ToList());
        }
        /// <summary>
        /// Soft-deletes tags with the posted Id by setting IsObsolete; OnPost later sends those
        /// tags to HiraTagsSave, because its filter keeps obsolete ones.
        /// </summary>
        public IActionResult OnPostDeleteHiraTag([FromBody]object formData)
        {
            dynamic data = JsonConvert.DeserializeObject(formData.ToString());
            var List = HiraSession.HiraTagsList;
            List.Where(x => x.Id == (int)data.Id).ToList().ForEach(i => i.IsObsolete = true);
            HiraSession.HiraTagsList = List;
            return new JsonResult(HiraSession.HiraTagsList.FindAll(item => item.IsObsolete == false));
        }
        /// <summary>
        /// Reloads the department, employee, classification and sub-classification lists for the
        /// user's org, with employees also scoped by the profile's LocationId. Errors are logged
        /// and swallowed, so a failed lookup leaves that list and the ones after it unset.
        /// </summary>
        public async Task BindDropdowns()
        {
            try
            {
                var OrgId = SecuritySession.UserProfile.OrgId;
                var LocationId = SecuritySession.UserProfile.LocationId;

                DepartmentList = await HiraDB.GetDepartmentList(OrgId);
                EmployeeList = await HiraDB.GetEmployeesList(OrgId, LocationId);
                ClassificationsList = await HiraDB.GetHiraClassificationList(OrgId);
                // After a form post the bound statement may carry the ClassificationIds array
                // without the string form, so the string is rebuilt from the array and the
                // sub-classifications follow the selected classifications.
                if (HiraHazardStatement.ClassificationIdList == null)
                {
                    HiraHazardStatement.ClassificationIdList = String.Join(',', HiraHazardStatement.ClassificationIds.ToList());
                }
                SubClassificationsList = await HiraDB.GetHiraSubClassificationList(HiraHazardStatement.ClassificationIdList, OrgId);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #region "Method"
        /// <summary>
        /// Reloads the record by a plain, undecoded id through GetHiraData, which also resets the
        /// session lists, then fetches its document information and returns both control-measure
        /// lists, the tags and the document value as JSON.
        /// </summary>
        public async Task<IActionResult> OnPostGetHiraData([FromBody]object formData)
        {
            dynamic data = JsonConvert.DeserializeObject(formData.ToString());
            var OrgId = SecuritySession.UserProfile.OrgId;
            string id = (string)data.id;
            await GetHiraData(id);
            var hiraData = HiraHazardStatement;
            string getDocId = await HiraDB.GetHiraDocuments((int)data.id, OrgId);
            hiraData.HiraDocuments = getDocId;
            return new JsonResult(new { cmdata = HiraAvailableControlMeasures, cmsdata = HiraAdditionalControlMeasures, tagsdata = TagsList, hiradata = hiraData.HiraDocuments });
        }
        #endregion
        #region Document Actions

        /// <summary>
        /// Returns the configured upload storage mode as JSON, with "Local Drive" as the fallback
        /// value.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            string UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            return new JsonResult(UploadConfiguration == null ? "Local Drive" : UploadConfiguration);
        }
        /// <summary>
        /// The storage mode picks a root folder and a mode number: 1 for the local web root, 2 for
        /// the configured document path, and 3 for anything else, handled as Azure below. The file
        /// is then removed from disk or blob storage. The handler returns 1 when it reaches the
        /// end, including when no record was found, and 0 for a blocked extension or an exception.
        /// </summary>
        public async Task<JsonResult> OnGetDeleteDocument(Int32 docId)
        {
            try
            {
                String strPath = "";
                String UploadConfiguration, id;
                UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                var WebRoot = env.WebRootPath;
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    strPath = WebRoot + "/Content/";
                    id = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strPath = DocumentPath + "/";
                    id = "2";
                }
                else
                {
                    id = "3";
                }

                // The document record must be read before DeleteHiraDocument runs, because the
                // file location is built from its fields.
                var result = await CommonHira.GetHiraDocument(docId, Convert.ToInt32(id));
                Int32 deleteResult = await HiraDB.DeleteHiraDocument(docId);
                if (result != null)
                {
                    int orgid = SecuritySession.UserProfile.OrgId;
                    String filename = result.FileName.ToString();
                    String DataLogId = result.HiraHazardId.ToString();
                    String CreatedUserId = result.CreatedUserId.ToString();
                    // The extension is the text after the first dot, e.g. "report.pdf" gives
                    // "pdf"; a name with no dot makes the index throw, and the catch returns 0.
                    string ext = filename.Split('.')[1];
                    String path = "";
                    // Local path layout: the root, the org id, HiraDocuments, the owning hazard
                    // id, then the file name.
                    path = strPath + orgid.ToString() + "/HiraDocuments/" + DataLogId + "/" + filename;
                    // Files with these server-side or configuration extensions are never removed
                    // from storage by this handler, which returns 0 for them.
                    if (ext == "aspx" || ext == "config" || ext == "ashx" || ext == "js" || ext == "css" || ext == "ascx" || ext == "master" || ext == "rpt" || ext == "rdlc" || ext == "cs" || ext == "dll" || ext == "asax" || ext == "xsd")
                    {
                        return new JsonResult(0);
                    }
                    if (UploadConfiguration != "Azure")
                    {
                        // The audit entry is written only when a local file existed and was
                        // deleted.
                        if (System.IO.File.Exists(path))
                        {
                            System.IO.File.Delete(path);
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SafetyScreenId.Incident.Hira, "DocumentDelete", 0, "DataLogId- " + DataLogId + " Filename- " + filename, (int)BaseFrameworkBE.UploadType.TrainingActivity, (int)BaseFrameworkBE.PlugInId.HealthCoreClient);
                        }
                    }
                    else
                    {
                        //Azure Storage
                        CommonController Common = new CommonController(this.strConnectionString, _httpContextAccessor, _configuration, env);
                        // Blob names use the same layout under a fixed "Content/" prefix in place
                        // of the local root.
                        AzureStorageProvider.DeleteFile("Content/" + orgid.ToString() + "/HiraDocuments/" + DataLogId + "/" + filename);
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SafetyScreenId.Incident.Hira, "DocumentDelete", 0, "DataLogId- " + DataLogId + " Filename- " + filename, (int)BaseFrameworkBE.UploadType.TrainingActivity, (int)BaseFrameworkBE.PlugInId.HealthCoreClient);

                    }
                }
                return new JsonResult(1);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        #endregion

        /// <summary>
        /// Soft-deletes the statement by setting IsObsolete, and only when the user holds
        /// CanDelete; otherwise it redirects back with an error. Success logs an audit entry and
        /// redirects to the Create page, and other outcomes redirect back to this record with its
        /// id re-encoded.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            try
            {
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                    return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(HiraHazardStatement!.Id.ToString()) });
                }
                Int32 result = 0;
                // The batch ends with select 1, whose value ExecuteSQLScalarAsync returns as text
                // for Convert to turn into result; the id goes in as an Int parameter rather than
                // being concatenated into the SQL.
                var strSQL = "update sSafety.tHiraHazardStatement set IsObsolete = 1 WHERE  Id =@rId select 1";
                String strRecordCount;
                strRecordCount = await ClConn.ExecuteSQLScalarAsync(strSQL, System.Data.CommandType.Text,
                    ClConn.GetSqlParam("@rId", SqlDbType.Int, HiraHazardStatement.Id.ToString()));
                result = Convert.ToInt32(strRecordCount);
                if (result == 1)
                {
                   Task<JsonResult> res = OnGetDeleteDocument(HiraHazardStatement.Id);
                    TempData["Message"] = "Deleted Successfully";
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SafetyScreenId.Incident.Hira, "Delete", 0, "Id-" + HiraHazardStatement.Id.ToString(), (int)BaseFrameworkBE.UploadType.TrainingActivity, (int)BaseFrameworkBE.PlugInId.HealthCoreClient);
                    return RedirectToPage("./Create");
                }
                else if (result == 0)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (result == -101)
                {
                    TempData["ErrorMessage"] = "Record referred can not be deleted";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Deletion";
            }
            await BindDropdowns();
        
            return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(HiraHazardStatement!.Id.ToString()) });
        }

        //To get azure file 
        public JsonResult OnGetAzureFile(string LetterTitle, string Code, string Title)
        {
            // Parsing the account and preparing the container run before the lookup, so a missing
            // or malformed StorageConnection throws and the handler returns 0.
            try
            {
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);

                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
                container.CreateIfNotExists();
                string OID = SecuritySession.UserProfile.OrgId.ToString();
                // The blob path is built from the org id, with Code as the record folder and Title
                // as the file name, and the URL that AzureStorageProvider returns is passed back
                // as is.
                var Url = AzureStorageProvider.GetAzureFile("Content/" + OID + "/HiraDocuments/" + Code + "/" + Title);
                return new JsonResult(Url);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// Resolves one or more employee codes. An empty code string, or a failed lookup, leaves an
        /// empty DataSet and yields three empty strings; otherwise columns 0, 1 and 2 of the first
        /// row become EmployeeNames, ActualEmpCode and EmpCodes.
        /// </summary>
        public async Task<JsonResult> OnGetEmpMultiCodeChange(String EmpCodes)
        {
            String EmployeeName = String.Empty;
            DataSet DataEmployeedetails = new DataSet();
            try
            {
                if (!String.IsNullOrEmpty(EmpCodes))
                {
                    DataEmployeedetails = await HiraDB.GetEmployeeDetails(EmpCodes);
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";


            }

            if (DataEmployeedetails.Tables.Count == 0 || DataEmployeedetails.Tables[0].Rows.Count == 0)
            {
                return new JsonResult(new { EmployeeNames = String.Empty, ActualEmpCode = String.Empty, EmpCodes = String.Empty });
            }
            return new JsonResult(new { EmployeeNames = DataEmployeedetails.Tables[0].Rows[0][0].ToString(), ActualEmpCode = DataEmployeedetails.Tables[0].Rows[0][1].ToString(), EmpCodes = DataEmployeedetails.Tables[0].Rows[0][2].ToString() });
        }

        #region Report

        /// <summary>
        /// An empty or "0" id is echoed back unchanged instead of producing a report. Otherwise a
        /// PDF request is assembled, and the string returned by CommonFunction.GetReportDetail is
        /// passed back as the file path; exceptions give an empty string.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(String HiddenFieldId)
        {
            try
            {
                if (!String.IsNullOrEmpty(HiddenFieldId) && HiddenFieldId != "0")
                {
                    ReportDetail reportDetailData = new ReportDetail();
                    GetReportDetail(HiddenFieldId, reportDetailData);
                    reportDetailData.ViewMode = "PDF";
                    String FilePath;
                    string Result = await commonFunction.GetReportDetail(reportDetailData, (int)BaseFrameworkBE.SafetyScreenId.Incident.Hira);
                    FilePath = Result;

                    return new JsonResult(FilePath);
                }
                else
                {
                    return new JsonResult(HiddenFieldId);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Fills the report request in place with one stored procedure and its result table name,
        /// the typed dataset, and a standard portrait layout; an exception is logged and leaves the
        /// request partly filled.
        /// </summary>
        private void GetReportDetail(string HiddenFieldId, ReportDetail reportDetailData)
        {
            try
            {
                reportDetailData.Id = (int)BaseFrameworkBE.SafetyScreenId.Incident.Hira;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc sProc = new ReportSProc();
                reportDetailData.DataSetName = "HiraReportGet";
                sProc.Name = "[sSafety].[pRptHiraGet]";
                sProc.TableName = "pRptHiraGet";
                sProc.Parameters = GetParameters(HiddenFieldId);
                reportDetailData.SProc.Add(sProc);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Safety.Hira.HiraReporGet);
                reportDetailData.ReportType = BaseFrameworkBE.ReportType.Standard;
                reportDetailData.ReportOrientation = BaseFrameworkBE.ReportOrientation.Portrait;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Builds the stored-procedure parameters in a fixed order: the record id as Int64 from the
        /// string, then the user's org and store location as Int32. On an exception the parameters
        /// added so far are still returned.
        /// </summary>
        private List<ReportParameter> GetParameters(string HiddenFieldId)
        {
            List<ReportParameter> Parameters = new List<ReportParameter>();
            try
            {
                ReportParameter parameter = null;
                parameter = new ReportParameter();
                parameter.Name = "@rId";
                parameter.Value = HiddenFieldId;
                parameter.Type = DbType.Int64;
                Parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rOrgId";
                parameter.Value = SecuritySession.UserProfile.OrgId;
                parameter.Type = DbType.Int32;
                Parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rStoreLocationId";
                parameter.Value = SecuritySession.UserProfile.StoreLocationId;
                parameter.Type = DbType.Int32;
                Parameters.Add(parameter);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Parameters;
        }
        #endregion
    }
    #endregion
}
