/*
 * Edits or deletes one disease master record chosen by an encoded Id. GET decodes the Id, loads
 * the matching record for the session's organisation and fills the form. It also stores the Id in
 * IdHiddenField so the post can recover it. POST validates the form, sets the Id from that hidden
 * field and saves through the shared insert-or-update helper. DELETE checks the delete permission,
 * calls the generic record delete for the disease master table and maps its result code to a
 * message, a redirect or a re-render.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Web.Pages.Pages.Common;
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
using static LordeFen.Core.Common.Common;
using LordeFen.Core.Business.ClinicalInformationBE;

namespace LordeFen.Web.Pages.Pages.Examination.DiseaseMaster
{
    /// <summary>
    /// Keeps Item2 and Item3 of the permission tuple, as AllowEdit and AllowDelete, and uses them
    /// here.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;

        public string? ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public List<SelectListItem> ddlDiseaseSystem { get; set; }
        /// <summary>
        /// Carries the record Id from GET to the post handlers; both the save and the delete read
        /// it from here.
        /// </summary>
        [BindProperty]
        public string? IdHiddenField { get; set; }
        [BindProperty]
        public Core.Business.ClinicalInformationBE.DiseaseMaster DiseaseData { get; set; }

        private CommonDiseaseMaster CommonDiseaseMasterObj
        {
            get { return new CommonDiseaseMaster(strConnectionString, Configuration); }
        }
        private DiseaseMasterDB DiseaseMasterDB
        {
            get { return new DiseaseMasterDB(strConnectionString); }
        }
        private CommonUtilityDB CommonUtilityDBObj
        {
            get { return new CommonUtilityDB(strConnectionString); }
        }
        private Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle(Convert.ToInt32(ClinicalInformationScreenId.Examination.Disease), _strConnectionString);
            Configuration = configuration;
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            strConnectionString = getconnectionstring(configuration);
            Tuple<bool, bool, bool> permissions = CommonDiseaseMasterObj.GetPermission();
            AllowEdit = permissions.Item2;
            AllowDelete = permissions.Item3;
        }
        /// <summary>
        /// Decode reverses the encoding used in links to this page (the delete handler's -101 case
        /// uses Encode); a non-numeric result makes Convert.ToInt32 throw, and the catch only logs,
        /// leaving the form empty.
        /// </summary>
        public async Task OnGet(string Id)
        {
            try
            {
                Id = Core.Common.Common.Decode(Id);
                await AssignValuesToControls(Convert.ToInt32(Id));
                ddlDiseaseSystem = await CommonDiseaseMasterObj.LoadDiseaseDropDownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Same required-field check as the create page.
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
                DiseaseData.OrgId = SecuritySession.UserProfile.OrgId;
                // An empty IdHiddenField converts to 0, which InsertOrUpdate treats as a new
                // record rather than an update.
                DiseaseData.Id = Convert.ToInt32(IdHiddenField);
                keyValuePairs = await CommonDiseaseMasterObj.InsertOrUpdate(DiseaseData);
                if (keyValuePairs["Id"] == "1")
                {
                    TempData["Message"] = keyValuePairs["TempData"];
                    // A successful save redirects to the create page, carrying hdnNavId.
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
            ddlDiseaseSystem = await CommonDiseaseMasterObj.LoadDiseaseDropDownList();
            return Page();
        }
        /// <summary>
        /// The permission check comes first and re-renders the page with a message. The delete
        /// guard and the audit use the Id argument, while the id sent to DeleteRecord is parsed
        /// from IdHiddenField, so the form has to post both. A non-numeric value makes int.Parse
        /// throw, and the catch re-renders the page.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete this record";
                ddlDiseaseSystem = await CommonDiseaseMasterObj.LoadDiseaseDropDownList();
                return Page();
            }
            try
            {
                int res = 0;
                if (!string.IsNullOrEmpty(Id) && int.Parse(Id) > 0)
                    res = await CommonUtilityDBObj.DeleteRecord(SecuritySession.UserProfile.OrgId, Convert.ToInt64(int.Parse(IdHiddenField)), "sExamination.tDiseaseMaster");


                // 0 keeps the user on the page with an error and 1 redirects after an optional
                // audit. -101 (record referenced) redirects back to this page with the Id
                // re-encoded. Any other code falls through and re-renders with no new message.
                switch (res)
                {
                    case 0:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    case 1:
                        TempData["Message"] = "Record Deleted";
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(orgId: SecuritySession.UserProfile.OrgId, userId: SecuritySession.UserProfile.UserId, sessionId: SecuritySession.UserProfile.SessionId, taskId: Convert.ToInt32(TaskId.Examination.DiseaseMaster), activity: "Delete", referenceId: int.Parse(Id), displayText: "DiseaseId-" + Id, apId: (int)ApIdEnum.OccupationalHealth);
                        }

                        return RedirectToPage("./Create", new { hdnNavId });
                    case -101:
                        TempData["ErrorMessage"] = "Record referred can not be Deleted";
                        return RedirectToPage("./Update", new { Id = Core.Common.Common.Encode(Id), hdnNavId });

                }
                ddlDiseaseSystem = await CommonDiseaseMasterObj.LoadDiseaseDropDownList();
                return Page();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                ddlDiseaseSystem = await CommonDiseaseMasterObj.LoadDiseaseDropDownList();
                return Page();
            }

        }

        /// <summary>
        /// Filters the list query by Id and session organisation and takes the first row. If
        /// nothing matches, DiseaseData stays the blank object holding only Id and OrgId, and
        /// IdHiddenField stays unset.
        /// </summary>
        private async Task AssignValuesToControls(int DiseaseId)
        {
            DiseaseData = new Core.Business.ClinicalInformationBE.DiseaseMaster();
            DiseaseData.Id = DiseaseId;
            DiseaseData.OrgId = SecuritySession.UserProfile.OrgId;
            var DiseaseList = await DiseaseMasterDB.GetDiseaseList(DiseaseData, true);
            if (DiseaseList != null && DiseaseList.Count >= 1)
            {
                IdHiddenField = DiseaseList[0].Id.ToString();
                DiseaseData = DiseaseList[0];
            }
        }
    }
}
