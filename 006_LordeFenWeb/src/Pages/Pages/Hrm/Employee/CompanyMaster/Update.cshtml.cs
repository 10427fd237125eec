/*
 * Backs the page for editing and deleting one company master record. OnGet decodes the Id from the
 * query, loads that record for the session org and copies it into the bound fields, including the
 * CompanyMasterId that the posts send back. OnPost and OnPostDelete both check the permission
 * computed in the constructor and refuse a change when the CheckCompanyMaster query returns a
 * positive count. They then save through CommonCompanyMaster.InsertOrUpdate or delete through
 * CompanyMasterDB. Every post outcome redirects: success goes to Create, failures return to this
 * page with the Id encoded again, and a missing record goes to Index.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CompanyMaster
{
    using CompanyMaster = LordeFen.Core.Business.Hrm.EmployeeBE.CompanyMaster;

    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings>? strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// AllowEdit and AllowDelete stay false if the permission lookup throws, so both posts are
        /// then refused.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        #region Declarations
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        [Required]
        public string? Title { get; set; }

        [BindProperty]
        [Required]
        public string? Code { get; set; }

        [BindProperty]
        [Required]
        public int CompanyGroupId { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int CompanyMasterId { get; set; }

        [BindProperty]
        public string? Emailids { get; set; }
        /// <summary>
        /// Set in OnGet from configuration; it is also bound on post but not read there.
        /// </summary>
        [BindProperty]
        public string? EmailVisible { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlCompanyGroup { get; set; }

        [BindProperty]
        public List<CompanyMaster>? CompanyMaster { get; set; }
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();


        /// <summary>
        /// Constructor work is logged and swallowed on failure, leaving defaults that the handlers
        /// then act on.
        /// </summary>
        public UpdateModel(IHttpContextAccessor httpContextAccessor, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.CompanyMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each read creates a new clConn, used for the reference-count query.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.CompanyMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.CompanyMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public CompanyMasterDB companyMaster
        {
            get
            {
                return new CompanyMasterDB(strConnectionString);
            }
        }
        public CommonCompanyMaster _Common
        {
            get
            {
                return new CommonCompanyMaster(strConnectionString);
            }
        }
        #endregion
        /// <summary>
        /// The Id arrives encoded in the link, so it is decoded before use. A value that does not
        /// parse as an integer throws, and the catch turns that into "Record Not Found" and a
        /// redirect to Index. An Id of 0 or below renders the page with empty fields.
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);

                if (int.Parse(Id) > 0)
                {
                    EmailVisible = ConfigurationHelper.GetUserConfigurationValue("sHrm.IsCompanydropdownVisible");

                    // CompanyGroupId is not bound on GET, so 0 is passed here.
                    var listResult = await companyMaster.GetCompanyMasterMasterDetails(SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id), "", "", 
                                 CompanyGroupId > 0 ? CompanyGroupId : 0
                                    );

                    this.CompanyMaster = listResult;

                    // If several rows came back, the last one would win; an empty list leaves the
                    // fields at their defaults. A null list makes the loop throw and ends in the
                    // "Record Not Found" redirect.
                    foreach (var res in this.CompanyMaster)
                    {
                        CompanyMasterId = res.Id;
                        Code = res.Code;
                        Title = res.Title;
                        Emailids = res.Emailids;
                        IsObsolete = res.IsObsolete;
                        CompanyGroupId = res.CompanyGroupId;
                    }
                    ddlCompanyGroup = await _Common.DropDownComapnyGroup();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }
        public async Task<IActionResult> OnPost()
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission Denied";
                // The encoded Id is rebuilt from the posted CompanyMasterId so the redirect lands
                // on the same record.
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CompanyMasterId.ToString()), hdnNavId = hdnNavId });
            }
            // Unlike Create, a validation failure redirects instead of re-rendering, so the user
            // sees the stored values again, not what was typed.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill All Required Fields";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CompanyMasterId.ToString()), hdnNavId = hdnNavId });
            }
            try
            {
                if (ModelState.IsValid)
                {
                    var companyMasterBE = new CompanyMaster();
                    // A posted CompanyMasterId above 0 makes InsertOrUpdate update; a value of 0
                    // would make it insert instead.
                    companyMasterBE.Id = CompanyMasterId;
                    companyMasterBE.Code = Code;
                    companyMasterBE.Title = Title;
                    companyMasterBE.IsObsolete = IsObsolete;
                    companyMasterBE.CompanyGroupId = CompanyGroupId;
                    companyMasterBE.UpdatedUserId = SecuritySession.UserProfile.UserId;
                    companyMasterBE.CreatedUserId = SecuritySession.UserProfile.UserId;
                    companyMasterBE.Emailids = Emailids != null ? Emailids : "";
                    int RecCount = 0;

                    // Runs CheckCompanyMaster with the record Id and reads one scalar; a positive
                    // count together with IsObsolete true blocks the save. For example, a count of
                    // 3 stops deactivation, while the same count with IsObsolete false lets the
                    // edit through.
                    RecCount = Convert.ToInt32(clConnObj.ExecuteSQLScalar("CheckCompanyMaster",
                                 clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, CompanyMasterId)));
                    if (RecCount > 0 && IsObsolete == true)
                    {
                        TempData["ErrorMessage"] = "Reference Record Cannot Be InActive";
                        return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CompanyMasterId.ToString()), hdnNavId = hdnNavId });
                    }
                    keyValuePairs = await _Common.InsertOrUpdate(SecuritySession.UserProfile.OrgId, companyMasterBE);
                    if (keyValuePairs["Id"] == "1")
                    {
                        TempData["Message"] = keyValuePairs["TempData"];
                        // A successful update goes to the Create page with the message, not back
                        // to this record.
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }

                    if (keyValuePairs["Id"] == "2")
                    {
                        TempData["ErrorMessage"] = keyValuePairs["TempData"];
                    }
                    else
                    {
                        TempData["ErrorMessage"] = keyValuePairs["TempData"];
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached after a failed save or a logged exception; any error message is left in
            // TempData for the reloaded page.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CompanyMasterId.ToString()), hdnNavId = hdnNavId });
        }

        /// <summary>
        /// Handler for the delete post; it works on the same bound CompanyMasterId as the save.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "Permission Denied";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CompanyMasterId.ToString()), hdnNavId = hdnNavId });
            }
            try
            {
                if (CompanyMasterId > 0)
                {
                    // The record is looked up again under the session org, so an Id not returned
                    // for that org ends at "Record Not Found" on Index before anything is deleted.
                    var ownedRecords = await companyMaster.GetCompanyMasterMasterDetails(SecuritySession.UserProfile.OrgId, CompanyMasterId, "", "", 0);
                    if (ownedRecords == null || ownedRecords.Count == 0)
                    {
                        TempData["ErrorMessage"] = "Record Not Found";
                        return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
                    }

                    int res = 0;
                    // A positive count from the same CheckCompanyMaster query used by the save
                    // stops the delete with a message.
                    res = Convert.ToInt32(clConnObj.ExecuteSQLScalar("CheckCompanyMaster",
                                     clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, CompanyMasterId)));
                    if (res > 0)
                    {
                        TempData["ErrorMessage"] = "Reference Record Cannot Be Deleted";
                        return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CompanyMasterId.ToString()), hdnNavId = hdnNavId });
                    }

                    int Result = 0;
                    var resultValuation = await companyMaster.DeleteCompanyMaster(Convert.ToInt32(CompanyMasterId));
                    Result = resultValuation;
                    // Only a result above 0 counts as deleted. In that case the message is set, an
                    // audit entry is written when the session has a SessionId, and the user goes
                    // to Create.
                    if (Result > 0)
                    {
                        TempData["Message"] = "Deleted Successfully";
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.CompanyMaster, "Delete", CompanyMasterId, "Id-" + CompanyMasterId, 3, 2023);
                        }
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached when CompanyMasterId is 0, when the delete returns 0 or less, or after a
            // logged exception; no message is set on this path.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(CompanyMasterId.ToString()), hdnNavId = hdnNavId });
        }
    }
}
