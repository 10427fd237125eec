/*
 * Edits and deletes one grade master. OnGet decodes the route Id into a grade code, loads that
 * record and fills the bound fields. It keeps the loaded code in HiddenCode so later redirects can
 * rebuild the page URL. OnPost checks the edit right and validation, and refuses to mark a grade
 * obsolete while employee job details still reference it. It then saves through
 * GradeMasterCommon.SaveGradeDetails with the existing Id. OnPostDelete checks the delete right,
 * deletes through CommonUtilityDB, clears the cached grade drop-down data and audits. Outcomes are
 * reported through TempData, and the handlers end in a redirect.
 */
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using System.ComponentModel.DataAnnotations;
using System.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.GradeMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Filled only by GetGradeMasterDetails; the handlers use the individual bound fields
        /// instead.
        /// </summary>
        public LordeFen.Core.Business.Hrm.EmployeeBE.GradeMaster? gradeMasterObj { get; set; }
        public string? ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        [Required]
        public string? Code { get; set; }
        /// <summary>
        /// Holds the code as loaded, so redirects rebuild the Update URL even if the user edits
        /// Code.
        /// </summary>
        [BindProperty]
        [Required]
        public string? HiddenCode { get; set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        [Required]
        public int GradeNumber { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }

        /// <summary>
        /// The primary key of the loaded record. It is sent as the update Id, and it is also the
        /// delete target and the key in the obsolete check.
        /// </summary>
        [BindProperty]
        public int GradeMasterId { get; set; }

        public EmployeeDetailsDB gradeMasterDb
        {
            get { return new EmployeeDetailsDB(strConnectionString); }
        }
        /// <summary>
        /// Each access creates a new connection helper, used for the raw obsolete-check query.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        private GradeMasterCommon gradeMasterCommon
        {
            get { return new GradeMasterCommon(strConnectionString); }
        }

        private CommonUtilityDB commonUtilityDB
        {
            get { return new CommonUtilityDB(strConnectionString); }
        }
        /// <summary>
        /// Failures are logged and swallowed. If GetPermission never runs, AllowEdit and
        /// AllowDelete stay false and every edit or delete is refused.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString,IConfiguration configuration,IHttpContextAccessor httpContextAccessor):base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.GradeMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Delete rights are read separately so the page can allow editing without deleting.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.GradeMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.GradeMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private async Task<LordeFen.Core.Business.Hrm.EmployeeBE.GradeMaster> LoadData(LordeFen.Core.Business.Hrm.EmployeeBE.GradeMaster CsrBenifiterData)
        {
            LordeFen.Core.Business.Hrm.EmployeeBE.GradeMaster retResult = await gradeMasterDb.GetGradeMasterDetaile(CsrBenifiterData);
            return retResult;
        }

        private async Task AssignValuesToControls(string GradeMasterCode)
        {
            try
            {
                // A null code skips loading, so the fields keep their defaults.
                if (GradeMasterCode != null)
                {
                    var GradeMasterDetails = new LordeFen.Core.Business.Hrm.EmployeeBE.GradeMaster()
                    {
                        Code = GradeMasterCode,
                        OrgId = SecuritySession.UserProfile.OrgId,
                    };
                    {
                        // Exceptions from this lookup or from reading its result are logged in the
                        // catch below and not rethrown.
                        LordeFen.Core.Business.Hrm.EmployeeBE.GradeMaster returnResult = await LoadData(GradeMasterDetails);
                        {
                            GradeMasterId = returnResult.Id;
                            Code = returnResult.Code;
                            // Keeps the original code for the redirects in the post handlers.
                            HiddenCode = returnResult.Code;
                            Title = returnResult.Title;
                            GradeNumber = returnResult.GradeNumber;
                            IsObsolete = returnResult.IsObsolete;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The route Id carries an encoded grade code; the post handlers rebuild it with
                // Common.Encode(HiddenCode).
                Id = LordeFen.Core.Common.Common.Decode(Id);
                await AssignValuesToControls(Id);
            }
            catch (Exception ex)
            {
                // Because AssignValuesToControls swallows its own errors, this redirect to Index
                // happens mainly when decoding fails.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index",new{hdnNavId});
            }
            return Page();
        }

        /// <summary>
        /// Looks the record up by the bound Code and the session organisation; on error
        /// gradeMasterObj keeps its previous value.
        /// </summary>
        public async Task GetGradeMasterDetails()
        {
            try
            {
                var GradeMasterDetails = new LordeFen.Core.Business.Hrm.EmployeeBE.GradeMaster()
                {
                    OrgId = SecuritySession.UserProfile.OrgId,
                    Code = Code,
                };
                {
                    gradeMasterObj = await gradeMasterDb.GetGradeMasterDetaile(GradeMasterDetails);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnPost()
        {
            // The permission message is shown after redirecting back to the same record.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to edit this record";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(HiddenCode), hdnNavId });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required Fields";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(HiddenCode),hdnNavId });
            }
            try
            {
                if (ModelState.IsValid == true)
                {
                    Dictionary<string, string> retRes;
                    var GradeMasterEntity = new LordeFen.Core.Business.Hrm.EmployeeBE.GradeMaster();

                    // Marking a grade obsolete is blocked while any employee job detail still
                    // references its Id.
                    if (IsObsolete == true)
                    {
                        string dependentQuery = "select count(*) from sHrm.tEmployeeJobDetail where GradeId in (@GradeId)";
                        // The grade id is passed as a SQL parameter rather than joined into the
                        // query text.
                        DataSet ds = await clConnObj.getDataSetAsync(dependentQuery, CommandType.Text, new SqlParameter("@GradeId", Convert.ToInt32(GradeMasterId)));
                        // The count comes back as one cell; a count of 3 gives "3", which is not
                        // "0", so the update is refused.
                        if (ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() != "0")
                        {
                             TempData["ErrorMessage"] = "Selected Grade Master is already linked to Master(s) Screen.";
                             return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(HiddenCode), hdnNavId });
                        }
                    }

                    {
                        // A positive GradeMasterId makes SaveGradeDetails report an update; if it
                        // were 0, the create branch would be taken.
                        GradeMasterEntity.Id = GradeMasterId;
                        GradeMasterEntity.Code = Code;
                        GradeMasterEntity.Title = Title;
                        // The editing user is sent in CreatedUserId, the only user field set on
                        // the entity.
                        GradeMasterEntity.CreatedUserId = SecuritySession.UserProfile.UserId; ;
                        GradeMasterEntity.OrgId = SecuritySession.UserProfile.OrgId;
                        GradeMasterEntity.GradeNumber = GradeNumber;
                        GradeMasterEntity.IsObsolete = IsObsolete;
                        retRes = await gradeMasterCommon.SaveGradeDetails(GradeMasterEntity);
                        if (retRes["Id"] == "1")
                        {
                            TempData["Message"] = retRes["TempData"];
                            // A successful update redirects to the Create page, taking its message
                            // there through TempData.
                            return RedirectToPage("./Create",new{hdnNavId});
                        }

                        else if (retRes["Id"] == "2")
                        {
                            // Duplicate-code, duplicate-name and save errors all land here and are
                            // shown after the redirect below.
                            TempData["ErrorMessage"] = retRes["TempData"];
                        }
                        else
                        {
                            TempData["ErrorMessage"] = retRes["TempData"];
                        }

                    };

                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Failures, including exceptions, return to the same record; HiddenCode keeps the URL
            // valid after Code was edited.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(HiddenCode),hdnNavId });
        }

        public async Task<IActionResult> OnPostDelete()
        {
            // Checked first, so no delete is attempted without the right.
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete this record";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(HiddenCode), hdnNavId });
            }
            // Used only to remove the organisation's grade drop-down cache entry after a delete.
            LazyCache.IAppCache cache = new LazyCache.CachingService();
            try
            {
                int Result = 0;
                // Deletes by organisation, record id and table name; the numeric result is mapped
                // below.
                Result = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), GradeMasterId, "sHrm.tGradeMaster");
                // 1 means deleted, 0 means a failure, and -101 means the record is referenced
                // elsewhere; any other value sets no message.
                if (Result == 1)
                {
                    // The cache is cleared before auditing, so the drop-down data reloads even if
                    // the audit call throws.
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDropDownsGradeMaster");
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                            SecuritySession.UserProfile.SessionId, (int)Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.GradeMaster,
                            "Delete", GradeMasterId, "Id-" + GradeMasterId.ToString() + " Title-" + Title,
                            Core.Framework.BaseFrameworkBE.UnitType.Hr, (int)Core.Framework.BaseFrameworkBE.HrmSubUnitType.EmployeeManagement,
                            false, false, null);
                    }
                    TempData["Message"] = "Deleted Successfully";
                    // After a delete the record no longer exists, so the flow goes to Create
                    // instead of back to Update.
                    return RedirectToPage("./Create",new{hdnNavId});
                }
                else if (Result == 0)
                {
                    TempData["ErrorMessage"] = "Error On Deletion";
                }
                else if (Result == -101)
                {
                    TempData["ErrorMessage"] = "Record Reffered cannot be Deleted";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Every path that did not delete returns to the record's Update page, where the
            // TempData message is shown.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(HiddenCode),hdnNavId });
        }
    }
}
