/*
 * Serves the edit page for one vaccine type record and its detail rows. The constructor loads the
 * connection string, screen title, the navigation id from the query string and the edit and delete
 * permissions. OnGet only decodes the record id into a hidden field; the browser then fills the
 * dropdown and the form through the two JSON GET handlers. Saves and single detail-row deletes
 * arrive as JSON bodies and get JSON back, while deleting the whole record is a form post that
 * ends in a redirect. Failures are logged or reported through TempData messages instead of being
 * thrown to the caller.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.Support.VaccinationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Support.Vaccination.VaccineTypeMaster
{
    using VaccineTypeMaster = LordeFen.Core.Business.Support.VaccinationBE.VaccineTypeMaster;

    public class UpdateModel : MasterPageModel
    {
        #region VariableDecalaration
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        [Required]
        public string Code { get; set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        public string IsObsolete { get; set; }
        [BindProperty]
        public int VaccineMasterId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlVaccineMaster { get; set; }
        [BindProperty]
        [Required]
        public int hdnVaccineTypeMasterId { get; set; }
        /// <summary>
        /// Holds the result of the save service; it stays an empty dictionary when the save throws
        /// before that call returns, so the client then receives an empty JSON object.
        /// </summary>
        private Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public VaccineTypeMasterCommon _Common
        {
            // Each read of this property builds a new service object over the current connection
            // string, so none of its state carries over between calls.
            get { return new VaccineTypeMasterCommon(strConnectionString); }
        }
        public CommonUtilityDB commonUtilityDB;
        #endregion

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            // All steps share one try block, so an early failure skips the later ones; if
            // GetPermission is never reached, AllowEdit and AllowDelete stay false and both post
            // handlers refuse the request.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                commonUtilityDB = new CommonUtilityDB(strConnectionString);
                ScreenName = SetScreenTitle(SupportScreenId.Vaccination.VaccineTypeMaster, strConnectionString);
                // Taken from the query string in every request, including posts, so the redirects
                // below keep the navigation id that the page was opened with.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch { }
        }
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VaccineTypeMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VaccineTypeMaster, PermissionType.Delete);
            }
            catch { }
        }

        public IActionResult OnGet(string Id)
        {
            try
            {
                // An empty Id leaves hdnVaccineTypeMasterId at 0, and the page still renders.
                if (Id != "")
                {
                    Id = LordeFen.Core.Common.Common.Decode(Id);
                    hdnVaccineTypeMasterId = Convert.ToInt32(Id);
                }
            }
            catch
            {
                // A failed decode, or a decoded value that is not an integer, ends here and sends
                // the user back to the list instead of showing an empty form.
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new
                {
                    hdnNavId = hdnNavId
                });
            }
            return Page();
        }

        public async Task<IActionResult> OnGetLoadVaccineMaster()
        {
            List<SelectListItem> Vaccinemaster = new List<SelectListItem>();
            try
            {
                // On failure the empty list created above is returned, so the dropdown renders
                // with no options rather than an error.
                Vaccinemaster = await _Common.BindVaccineMasterList();
            }
            catch { }
            return new JsonResult(Vaccinemaster);
        }
        public async Task<IActionResult> OnGetAssignValuesToControls(int VaccineTypeMasterId)
        {
            VaccineTypeMaster data = new VaccineTypeMaster();
            List<VaccineTypeMaster> datas = new List<VaccineTypeMaster>();
            try
            {
                // An id of 0 or less skips the lookup and returns the blank entity, which suits a
                // new record.
                if (VaccineTypeMasterId > 0)
                {
                    // Only the id is meant to filter; Code, Title and VaccineMasterId are cleared
                    // so that they carry no extra criteria into the list query.
                    data.Id = VaccineTypeMasterId;
                    data.Code = "";
                    data.Title = "";
                    data.VaccineMasterId = 0;
                    datas = await _Common.GetVaccineTypeList(data, true);
                    // When the query finds no row, FirstOrDefault yields null and the client
                    // receives JSON null.
                    data = datas.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(data);
        }

        public async Task<IActionResult> OnPostSaveOrUpdate([FromBody] object DataList)
        {
            if (!AllowEdit)
            {
                return Forbid();
            }
            VaccineTypeMaster masterEntity = new VaccineTypeMaster();
            try
            {

                // The body is parsed as loose JSON, so a missing field fails at run time inside
                // this try and only the log shows it.
                dynamic jsonObject = JsonConvert.DeserializeObject(DataList.ToString());
                masterEntity.Id = Convert.ToInt32(jsonObject.Id);
                masterEntity.Code = jsonObject.Code.ToString();
                masterEntity.Title = jsonObject.Title.ToString();
                masterEntity.VaccineMasterId = Convert.ToInt32(jsonObject.VaccineMasterId.ToString());
                // A save from this page always marks the record as active.
                masterEntity.IsObsolete = false;
                masterEntity.VaccineTypeMasterDetailList = JsonConvert.DeserializeObject<List<VaccineTypeMasterDetailList>>(jsonObject.VaccineTypeMasterDetailList.ToString());
                keyValuePairs = await _Common.CreateOrUpdateVaccineTypeMaster(masterEntity);
                if (keyValuePairs != null)
                {
                    // A result Id of "1" means success and "2" means a failure message; a
                    // dictionary with no "Id" key throws here and is only logged.
                    if (keyValuePairs["Id"].ToString() == "1")
                    {
                        TempData["Message"] = keyValuePairs["Tempvalue"].ToString();
                    }
                    if (keyValuePairs["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = keyValuePairs["Tempvalue"].ToString();
                        // On failure the encoded id is sent back so the client can reload the same
                        // record.
                        keyValuePairs.Add("hdnVaccineTypeMasterId", LordeFen.Core.Common.Common.Encode(masterEntity.Id.ToString()));
                    }
                    keyValuePairs.Add("hdnNavId", hdnNavId.ToString());
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(keyValuePairs);
        }

        public async Task<IActionResult> OnPostDelete()
        {
            try
            {
                // The id comes from the bound hidden field, so a post with id 0 does nothing and
                // falls through to the redirect at the end.
                if (AllowDelete && Convert.ToInt32(hdnVaccineTypeMasterId) > 0)
                {
                    int delFlag = 0;
                    delFlag = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SessionHelper.SecuritySession.UserProfile.OrgId), Convert.ToInt32(hdnVaccineTypeMasterId), "sSupport.tVaccineTypeMaster");
                    if (delFlag == 1)
                    {
                        TempData["Message"] = "Deleted Successsfully";
                        // The audit entry is written only when the session has a SessionId.
                        if (!string.IsNullOrEmpty(SessionHelper.SecuritySession.UserProfile.SessionId) || SessionHelper.SecuritySession.UserProfile.SessionId != null)
                        {
                            await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId,
                               (int)SupportScreenId.Vaccination.VaccineTypeMaster, "Delete", Convert.ToInt32(hdnVaccineTypeMasterId), "EmployeTypeId-" + hdnVaccineTypeMasterId.ToString(), 3, 2023);
                        }
                        // After a successful delete the record no longer exists, so the user goes
                        // to the Create page instead of back to Update.
                        return RedirectToPage("./Create", new
                        {
                            hdnNavId = hdnNavId
                        });
                    }
                    else if (delFlag == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (delFlag == -101)
                    {
                        // A result of -101 from DeleteRecord means other data still refers to this
                        // record; any code other than 1, 0 or -101 sets no message.
                        TempData["ErrorMessage"] = "Record referred can not be deleted";
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Every path that does not end in a successful delete returns to this record's edit
            // page, with the id encoded again in the form OnGet expects.
            return RedirectToPage("./Update", new
            {
                Id = LordeFen.Core.Common.Common.Encode(hdnVaccineTypeMasterId.ToString()),
                hdnNavId = hdnNavId
            });
        }

        public async Task<IActionResult> OnPostDeleteRow([FromBody] object DataList)
        {
            if (!AllowDelete)
            {
                return Forbid();
            }
            VaccineTypeMasterDetailList vaccineTypeMasteDetail = new VaccineTypeMasterDetailList();
            // Starts at 0, so a failed parse or delete sends back 0, the same value DeleteRecord
            // returns for a failed deletion.
            int ResultCode = 0;
            try
            {
                dynamic jsonObject = JsonConvert.DeserializeObject(DataList.ToString());
                vaccineTypeMasteDetail.Id = Convert.ToInt32(jsonObject.Id);
                vaccineTypeMasteDetail.VaccineTypeMasterId = Convert.ToInt32(jsonObject.VaccineTypeMasterId.ToString());
                // Only the detail row's own id selects the row to delete; the parent id parsed
                // above is not passed to DeleteRecord.
                ResultCode = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SessionHelper.SecuritySession.UserProfile.OrgId), Convert.ToInt32(vaccineTypeMasteDetail.Id), "sSupport.tVaccineTypeDetail");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(ResultCode);
        }
    }
}
