/*
 * Edits or deletes one employee type record. OnGet decodes the Id from the query, fills the group
 * drop-down and copies the stored row into the bound properties through AssignValuesToControls.
 * OnPost checks the update permission and validation, and refuses to mark a record inactive while
 * IsReferedInTransaction reports it referenced. It then saves through the shared
 * CreateOrUpdatePrintTemplate. OnPostDelete checks the delete permission and calls DeleteRecord.
 * Both handlers end in a redirect, to Create after success and otherwise back to this page with
 * the id encoded again, and carry their messages in TempData.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using Microsoft.Extensions.Configuration;
using LordeFen.Core;
using LazyCache;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeTypeMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Built in the constructor and used by OnPostDelete; it stays null if an earlier
        /// constructor step throws.
        /// </summary>
        public CommonUtilityDB commonUtilityDB;
        /// <summary>
        /// Status pair returned by the save: Id "1" or "2", with the message in Tempvalue.
        /// </summary>
        Dictionary<string, string> keyValuePairs = [];

        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        [Required]
        public string SearchCode { get; set; }
        [BindProperty]
        [Required]
        public string SearchLocationTitle { get; set; }
        [BindProperty]
        public string IsObsolete { get; set; }
        /// <summary>
        /// Record id posted back with the form; it drives the save, the reference check, the delete
        /// and every redirect back to this page.
        /// </summary>
        [BindProperty]
        public int EmployeeTypeId { get; set; }
        [BindProperty]
        [Required]
        public int SearchEmployeeTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSearchEmployeeTypeId { get; set; }
        [BindProperty]
        public DataSet EmployeeTypeMasterDS { get; set; }
        public EmployeeTypeMasterCommon _Common => new(strConnectionString);
        private clConn clConnObj => new(strConnectionString);
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor)
            : base(httpContextAccessor, _strConnectionString)
        {
            // As on the Create page, one try covers all steps, so a failure skips the rest,
            // including GetPermission, and leaves AllowEdit and AllowDelete false.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                commonUtilityDB = new CommonUtilityDB(strConnectionString);
                ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.EmployeeTypeMaster, strConnectionString);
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
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.EmployeeTypeMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.EmployeeTypeMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #region AssignValuesTo Connotrols
        /// <summary>
        /// Queries only when the id is above 0; otherwise the bound properties keep their values.
        /// The current search properties go along as extra parameters. If several rows come back,
        /// the last one wins; with none, the properties stay unchanged. Errors are only logged, so
        /// OnGet does not redirect for them.
        /// </summary>
        public async Task AssignValuesToControls(int EmployeeDetailsId)
        {
            try
            {
                if (EmployeeDetailsId > 0)
                {
                    DataSet ds = await clConnObj.getDataSetAsync(@"sHrm.pEmployeeTypeMasterGet", CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rId", SqlDbType.Int, EmployeeDetailsId),
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                              clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, SearchEmployeeTypeId),
                              clConnObj.GetSqlParam("@rCode", SqlDbType.Int, SearchCode ?? ""),
                              clConnObj.GetSqlParam("@rTitle", SqlDbType.Int, SearchLocationTitle ?? ""),
                              clConnObj.GetSqlParam("@rIsSearch", SqlDbType.Int, IsObsolete ?? "")
                    );
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        EmployeeTypeId = Convert.ToInt32(dr["Id"]);
                        SearchCode = Convert.ToString(dr["Code"]);
                        SearchLocationTitle = Convert.ToString(dr["Title"]);
                        SearchEmployeeTypeId = Convert.ToInt32(dr["EmployeeTypeGroupId"]);
                        IsObsolete = Convert.ToString(dr["IsObsolete"]);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion
        #region
        /// <summary>
        /// The query Id is encoded, and Common.Decode turns it back into the numeric id. An empty
        /// Id renders a blank form. A failure outside AssignValuesToControls, such as decoded text
        /// that Convert.ToInt32 rejects, sends the user to Index with "Record Not Found".
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                if (Id != "")
                {

                    Id = LordeFen.Core.Common.Common.Decode(Id);
                    ddlSearchEmployeeTypeId = await _Common.LoadGenderDropDownList();
                    await AssignValuesToControls(Convert.ToInt32(Id));
                }
            }
            catch
            {
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId });
            }
            return Page();
        }
        #endregion

        #region Update
        public async Task<IActionResult> OnPost()
        {
            // Failed checks redirect instead of rendering, so OnGet reloads the record from the
            // database and the posted edits are dropped.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to edit this record";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(EmployeeTypeId.ToString()), hdnNavId });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required fields";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(EmployeeTypeId.ToString()), hdnNavId });
            }
            try
            {
                if (ModelState.IsValid)
                {
                    EmployeeTypeMasterEntity employeeTypeMasterEntity = new()
                    {
                        EmployeeTypeId = Convert.ToInt32(EmployeeTypeId),
                        SearchEmployeeTypeId = SearchEmployeeTypeId,
                        SearchCode = SearchCode,
                        SearchLocationTitle = SearchLocationTitle,
                        IsObsolete = IsObsolete
                    };
                    // The reference check runs before the save. IsObsolete comes from the posted
                    // form, so "true", "1" and "on" all count as marking the record inactive. For
                    // example, a referenced record posted with "on" is sent back with "Referred
                    // record can not be InActive" and nothing is saved.
                    bool isReferredInTransaction = false;
                    var isReferred = await IsReferedInTransaction(Convert.ToInt32(EmployeeTypeId));
                    isReferredInTransaction = isReferred;
                    if (isReferredInTransaction && (string.Equals(IsObsolete, "true", StringComparison.OrdinalIgnoreCase) || IsObsolete == "1" || string.Equals(IsObsolete, "on", StringComparison.OrdinalIgnoreCase)))
                    {
                        TempData["ErrorMessage"] = "Referred record can not be InActive";
                        return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(EmployeeTypeId.ToString()), hdnNavId });
                    }
                    // Same save as the Create page, but here a non-zero EmployeeTypeId is sent as
                    // @rId; a result of 11 reports "Updated SuccessFully".
                    keyValuePairs = await _Common.CreateOrUpdatePrintTemplate(employeeTypeMasterEntity);
                    if (keyValuePairs != null)
                    {
                        if (keyValuePairs["Id"].ToString() == "1")
                        {
                            TempData["Message"] = keyValuePairs["Tempvalue"].ToString();
                            // A successful save goes to the Create page, not back to this record;
                            // a failure leaves its message in TempData and falls through to the
                            // redirect at the end.
                            return RedirectToPage("./Create", new { hdnNavId });
                        }
                        if (keyValuePairs["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = keyValuePairs["Tempvalue"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(EmployeeTypeId.ToString()), hdnNavId });
        }
        #endregion

        #region DELETE
        /// <summary>
        /// Razor Pages handler selected by the name Delete. Permission is checked first; an
        /// EmployeeTypeId of 0 or less skips the delete and only redirects back.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            IAppCache cache = new CachingService();
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete this record";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(EmployeeTypeId.ToString()), hdnNavId });
            }
            try
            {
                if (Convert.ToInt32(EmployeeTypeId) > 0)
                {
                    int i = 0;
                    // The result picks the message: 1 means deleted, 0 an error, and -101 that the
                    // record is still referenced; any other value sets no message before the
                    // redirect.
                    var output = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), Convert.ToInt32(EmployeeTypeId), "sHrm.tEmployeeTypeMaster");
                    i = output;
                    if (i == 1)
                    {
                        TempData["Message"] = "Deleted Successsfully";
                        // The condition holds whenever SessionId is not null, so an empty session
                        // id still writes the audit entry.
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.EmployeeTypeMaster, "Delete", Convert.ToInt32(EmployeeTypeId), "EmployeTypeId-" + EmployeeTypeId.ToString(), 3, 2023, false);
                        }
                        // Clears the same org-keyed cache entry that a successful save clears.
                        cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + "LoadDropDownsEmployeeTypeMaster");
                        return RedirectToPage("./Create", new { hdnNavId });
                    }
                    if (i == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    if (i == -101)
                    {
                        TempData["ErrorMessage"] = "Record referred can not be deleted";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            ddlSearchEmployeeTypeId = await _Common.LoadGenderDropDownList();
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(EmployeeTypeId.ToString()), hdnNavId });
        }
        #endregion

        #region Internal Method
        /// <summary>
        /// Passes the table enum, org id and row id to CheckForReferalIntigrity and returns its
        /// answer unchanged; OnPost treats true as referenced and blocks marking the record
        /// inactive.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB commonDBAccess = new(strConnectionString);
            CommonUtility cu = new()
            {
                TableEnumValue = TableEnum.sHrm_tEmployeeTypeMaster,
                IsScreenNameReturn = false,
                OrgId = SecuritySession.UserProfile.OrgId,
                TableRowId = Convert.ToInt32(tableRowId),
            };
            bool retValue;
            var output = await commonDBAccess.CheckForReferalIntigrity(cu);
            retValue = output;
            return retValue;
        }
        #endregion
    }
}
