/*
 * Holds the create screen for disease master records, plus a helper class that the create, list
 * and edit pages all use. The helper loads the disease-system drop-down for the user's
 * organisation and reads the three task permissions. It also decides between insert and update
 * from the record's Id. It turns the data layer's numeric result into a two-entry dictionary: "Id"
 * is "1" for success or "2" for failure, and "TempData" carries the message text. The page
 * validates the posted form, stamps the session organisation and hands the record to that helper.
 * On success it redirects back to itself; otherwise it re-renders with the error message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System.Data;
using static LordeFen.Core.Common.Common;
using LordeFen.Core.Business.ClinicalInformationBE;

namespace LordeFen.Web.Pages.Pages.Examination.DiseaseMaster
{
    /// <summary>
    /// Shared helper built fresh by each page property access from the page's connection options
    /// and configuration; it keeps no state beyond those two references.
    /// </summary>
    public class CommonDiseaseMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public CommonDiseaseMaster(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            this.strConnectionString = _strConnectionString;
            Configuration = configuration;
        }

        /// <summary>
        /// Each read of these properties constructs a new object, so callers get a separate
        /// data-access or utility instance per use rather than a shared one.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get { return new Core.Common.clConn(strConnectionString); }
        }
        private DiseaseMasterDB DiseaseMasterDB
        {
            get { return new DiseaseMasterDB(strConnectionString); }
        }

        private CommonFunction CommonFunctionObj
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        /// <summary>
        /// Runs the disease-system lookup with two parameters: obsolete flag false and the
        /// organisation of the current session. Each returned row is materialised directly as a
        /// SelectListItem and copied into a list for the view.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDiseaseDropDownList()
        {
            string storedProcName = CommonMasterStoreProcedureNames.SP_GetRecords_DiseaseSystemMaster;
            var getResult = await clConnObj.ExecuteSQLAsync<SelectListItem>(storedProcName, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(false)),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(SecuritySession.UserProfile.OrgId)));
            var ddlModel = getResult.ToList();
            return ddlModel;
        }
        /// <summary>
        /// Returns (create, read, update) checks for the disease master task, in that order, as
        /// Item1, Item2 and Item3; callers pick items by position, so reordering here changes every
        /// page's flags.
        /// </summary>
        public Tuple<bool, bool, bool> GetPermission()
        {
            var allowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Examination.DiseaseMaster, PermissionType.Create);
            var allowView = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Examination.DiseaseMaster, PermissionType.Read);
            var allowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Examination.DiseaseMaster, PermissionType.Update);
            return new Tuple<bool, bool, bool>(allowCreate, allowView, allowEdit);
        }
        /// <summary>
        /// A record with Id 0 is inserted and any other Id is updated. For example, Id 5 with
        /// IsObsolete true is first checked for references, and if it is referenced the method
        /// returns "2" without calling UpdateDisease. A result of 1 from the data layer means
        /// success and -100 is reported as a duplicate title. Any other value becomes a create or
        /// update error depending on the Id. Exceptions are logged and become a generic "2" result,
        /// so callers always get both keys.
        /// </summary>
        public async Task<Dictionary<string, string>> InsertOrUpdate(Core.Business.ClinicalInformationBE.DiseaseMaster Diseasedata)
        {
            long defaultReturnValue = 0;
            
            try
            {
                if (Diseasedata.Id == 0)
                {

                    defaultReturnValue = await DiseaseMasterDB.CreateDisease(Diseasedata);

                }
                else
                {
                    // The reference check only runs when an existing record is being marked
                    // inactive; new records and active updates skip it.
                    if (Diseasedata.IsObsolete == true)
                    {
                        bool isReferInTransaction = await CommonFunctionObj.IsReferedInTransaction(Convert.ToInt32(Diseasedata.Id), TableEnum.DiseaseMaster, false);
                        if (isReferInTransaction == true)
                        {
                            return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Record referred can not be Inactive" } };
                        }
                    }
                    defaultReturnValue = await DiseaseMasterDB.UpdateDisease(Diseasedata);


                }
                // The branch is picked by the Id as it was on entry, so the audit activity is
                // "Update" for existing records and "Create" for Id 0.
                if (defaultReturnValue == 1 && Diseasedata.Id > 0)
                {
                    // Audit entries are written only when the session carries a non-empty session
                    // id; the success result is returned either way.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await AuditHelper.CreateAuditActivityLog(orgId: SecuritySession.UserProfile.OrgId, userId: SecuritySession.UserProfile.UserId, sessionId: SecuritySession.UserProfile.SessionId, taskId: Convert.ToInt32(TaskId.Examination.DiseaseMaster), activity: "Update", referenceId: Diseasedata.Id, displayText: "Title-" + Diseasedata.Title, apId: (int)ApIdEnum.OccupationalHealth);
                    }
                    return new Dictionary<string, string>() { { "Id", "1" }, { "TempData", "Updated Successfully" } };
                }
                else if (defaultReturnValue == 1 && Diseasedata.Id == 0)
                {
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await AuditHelper.CreateAuditActivityLog(orgId: SecuritySession.UserProfile.OrgId, userId: SecuritySession.UserProfile.UserId, sessionId: SecuritySession.UserProfile.SessionId, taskId: Convert.ToInt32(TaskId.Examination.DiseaseMaster), activity: "Create", referenceId: Diseasedata.Id, displayText: " Code-" + Diseasedata.Code + " Title-" + Diseasedata.Title, apId: (int)ApIdEnum.OccupationalHealth);
                    }
                    return new Dictionary<string, string>() { { "Id", "1" }, { "TempData", "Created Successfully" } };
                }
                else if (defaultReturnValue == -100)
                {
                    return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Title already exists" } };
                }
                else
                {
                    if (Diseasedata.Id == 0)
                    {
                        return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Error in Creating Data" } };
                    }
                    else
                    {
                        return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Error in Updating Data" } };
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged with its message, and the caller sees only the fixed "Error
                // in Data" text.
                Log.Error(ex, ex.Message);
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Error in Data" } };
            }

        }
    }
    /// <summary>
    /// Page model for the create form; DiseaseData is bound from the post and the drop-down list
    /// must be rebuilt before any Page() result because it is not bound.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;

        public string? ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public Core.Business.ClinicalInformationBE.DiseaseMaster DiseaseData { get; set; }
        public List<SelectListItem> ddlDiseaseSystem { get; set; }
        private CommonDiseaseMaster CommonDiseaseMasterObj
        {
            get { return new CommonDiseaseMaster(strConnectionString, Configuration); }
        }
        private Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();

        /// <summary>
        /// The connection options are replaced by the value from getconnectionstring, and
        /// CommonDiseaseMasterObj reads that field on each access, so later handler calls use the
        /// replaced options. Only Item1 (create) of the permission tuple is kept.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle(Convert.ToInt32(ClinicalInformationScreenId.Examination.Disease), _strConnectionString);
            Configuration = configuration;
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            strConnectionString = getconnectionstring(configuration);
            Tuple<bool, bool, bool> permissions = CommonDiseaseMasterObj.GetPermission();
            AllowCreate = permissions.Item1;
        }
        /// <summary>
        /// Load failures are logged and swallowed, so the page still renders, with a null drop-down
        /// list.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlDiseaseSystem = await CommonDiseaseMasterObj.LoadDiseaseDropDownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Code, Title and a non-zero DiseaseSystemId are required; when one is missing the form is
        /// shown again with the list reloaded and nothing is saved.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (string.IsNullOrEmpty(DiseaseData.Code) || string.IsNullOrEmpty(DiseaseData.Title) || DiseaseData.DiseaseSystemId == 0)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlDiseaseSystem = await CommonDiseaseMasterObj.LoadDiseaseDropDownList();
                return Page();
            }
            try
            {
                // The organisation always comes from the session, overriding anything posted.
                DiseaseData.OrgId = SecuritySession.UserProfile.OrgId;
                keyValuePairs = await CommonDiseaseMasterObj.InsertOrUpdate(DiseaseData);
                if (keyValuePairs["Id"] == "1")
                {
                    TempData["Message"] = keyValuePairs["TempData"];
                    // On success the browser is redirected to a fresh create page, keeping
                    // hdnNavId, with the message in TempData.
                    return RedirectToPage("./Create", new { hdnNavId });
                }
                else
                {
                    TempData["ErrorMessage"] = keyValuePairs["TempData"];
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached on a failure result or after a caught exception; in the exception case no
            // error message is set, only the log entry.
            ddlDiseaseSystem = await CommonDiseaseMasterObj.LoadDiseaseDropDownList();
            return Page();
        }
    }
}
