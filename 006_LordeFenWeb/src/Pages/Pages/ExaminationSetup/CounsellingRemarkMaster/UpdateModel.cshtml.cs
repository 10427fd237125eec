/*
 * Razor page model for editing one counselling remark record. OnGet stores the requested id, and
 * the page then posts JSON to handlers that load the record, save it, delete it, or read the
 * organisation id from the session. The constructor sets the connection string, screen title,
 * navigation id and edit/delete permissions before any handler runs. The load, save and delete
 * handlers log exceptions through Serilog and still return a JSON result holding their default
 * value. Save and delete also set TempData messages based on the result from the data layer.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.CounsellingRemarkMaster
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set from getconnectionstring(configuration) in the constructor rather than from the
        /// injected options, which only go to the base class.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public int CounsellingRemarkId { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string EmailTemplate { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }

        public UpdateModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                Configuration = configuration;
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.CounsellingRemarkMaster, strConnectionString);
                // The constructor steps share one try block, so an exception here or earlier skips
                // GetPermission and leaves AllowEdit and AllowDelete false.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }


        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.CounsellingRemarkMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.CounsellingRemarkMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each access builds a new helper bound to strConnectionString, so no state carries
        /// between calls.
        /// </summary>
        public CommonCounsellingRemarkMaster _Common => new(strConnectionString);
        clConn clConnObj => new(strConnectionString);
        public Pages.Common.CommonFunction commonFunction => new(strConnectionString, Configuration);
        public JsonResult OnPostGetSession()
        {
            // Sends the signed-in user's OrgId when it is positive, otherwise 0.
            return new JsonResult(SecuritySession.UserProfile.OrgId > 0 ? SecuritySession.UserProfile.OrgId : 0);
        }
        public void OnGet(int Id)
        {
            // Only the id is recorded here; the record's fields are loaded later through
            // OnPostAssignValuesToControls.
            CounsellingRemarkId = Id;
        }
        public async Task<IActionResult> OnPostAssignValuesToControls([FromBody] object DataList)
        {
            CounsellingRemarkMasterEntities _CounsellingRemarkMasterEntities = new();
            try
            {
                // The posted body is parsed into a dynamic object and its Id property is read; on
                // any failure the empty entity created above is returned.
                dynamic enqdata = JsonConvert.DeserializeObject(DataList.ToString());

                _CounsellingRemarkMasterEntities = await _Common.GetSpecificationById(Convert.ToInt32(enqdata.Id));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(_CounsellingRemarkMasterEntities);
        }
        public async Task<IActionResult> OnPostSaveData([FromBody] object DataList)
        {
            int Result = 0;
            CounsellingRemarkMasterEntities _CounsellingRemarkMasterEntities = new();
            try
            {
                dynamic enqdata = JsonConvert.DeserializeObject(DataList.ToString());
                _CounsellingRemarkMasterEntities.Id = Convert.ToInt32(enqdata.Id);
                _CounsellingRemarkMasterEntities.Title = enqdata.Title.ToString();
                _CounsellingRemarkMasterEntities.Code = enqdata.Code.ToString();
                // A missing or null template is stored as an empty string.
                _CounsellingRemarkMasterEntities.EmailTemplate = enqdata.EmailTemplate ?? "";
                // Stored as an integer flag: 0 when the posted value equals false, otherwise 1.
                _CounsellingRemarkMasterEntities.IsObsolete = enqdata.IsObsolete == false ? 0 : 1;
                Result = await _Common.SaveOrUpdate(_CounsellingRemarkMasterEntities);
                // A positive result means the save succeeded and -101 means the name already
                // exists. Any other value, such as 0, sets no message, and the raw number is still
                // returned to the client.
                if (Result > 0)
                {
                    TempData["Message"] = "Specification Saved Successfully";
                }
                else if (Result == -101)
                {
                    TempData["ErrorMessage"] = "Specification Name Already Exists";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }
        public async Task<IActionResult> OnPostDelete([FromBody] object Datalist)
        {
            string Result = "";
            try
            {
                dynamic getData = JsonConvert.DeserializeObject(Datalist.ToString());
                // The stored procedure's scalar comes back as a string, and only "1" counts as a
                // successful delete below.
                Result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pDeleteRemarkNameById]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMainId", SqlDbType.Int, Convert.ToInt32(getData.Id)));

                if (Result == "1")
                {
                    TempData["Message"] = "Deleted Successfully";
                    // The audit entry is written only when the session has an id, and it records
                    // the screen id, the "Delete" action and the deleted record's id.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.ExaminationSetup.CounsellingRemarkMaster, "Delete", Convert.ToInt32(getData.Id), "Id-" + Convert.ToInt32(getData.Id));

                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Reset so a failure returns the same empty string the client gets when nothing
                // was deleted.
                Result = "";
            }
            return new JsonResult(Result);
        }
    }
}
