/*
 * Runs the form that adds an employee type record for the signed-in user's organisation. The
 * constructor resolves the connection string, screen title, navigation id and create permission,
 * and OnGet fills the group drop-down. OnPost checks permission and validation, copies the form
 * into an EmployeeTypeMasterEntity and hands it to EmployeeTypeMasterCommon. That helper is also
 * used by the Index and Update pages: it runs the add procedure, maps its integer result to a
 * status pair, and on success writes the audit entry and clears the org's cache key. Success
 * redirects to a fresh Create page; anything else shows the form again with a TempData message.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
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
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Connection settings read from configuration in the constructor; the helpers below are
        /// built from this value, not from the injected options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        /// <summary>
        /// Read from the query string in the constructor and passed into RedirectToPage, so the
        /// next request carries the same hdnNavId value.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        [Required]
        public string Code { get; set; }
        [BindProperty]
        [Required]
        public string FirstName { get; set; }
        [BindProperty]
        [Required]
        public int EmployeeTypeGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeTypeGroupId { get; set; }
        /// <summary>
        /// A new helper is created on each access; it holds only the connection options, so nothing
        /// is carried between calls.
        /// </summary>
        public EmployeeTypeMasterCommon _Common => new(strConnectionString);
        /// <summary>
        /// Result of the last save: Id is "1" for success or "2" for failure, and Tempvalue holds
        /// the message for the user.
        /// </summary>
        Dictionary<string, string> keyValuePairs = [];
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor)
            : base(httpContextAccessor, _strConnectionString)
        {
            // All steps share one try, so a failure in any step is logged and the remaining steps
            // are skipped; because GetPermission runs last, any earlier failure leaves AllowCreate
            // false and OnPost refuses to save.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.EmployeeTypeMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Only the create permission is looked up on this page; AllowEdit and AllowDelete are
        /// never assigned here and stay false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.EmployeeTypeMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task OnGet()
        {
            try
            {
                // LoadGenderDropDownList catches its own errors and returns an empty list, so the
                // page still renders, just without options.
                ddlEmployeeTypeGroupId = await _Common.LoadGenderDropDownList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnPost()
        {
            // Permission is checked before validation. The drop-down is refilled on each early
            // return because the page is rendered again with Page() rather than redirected.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create records";
                ddlEmployeeTypeGroupId = await _Common.LoadGenderDropDownList();
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlEmployeeTypeGroupId = await _Common.LoadGenderDropDownList();
                return Page();
            }
            try
            {
                if (ModelState.IsValid)
                {
                    // The save uses the entity's Search* properties. EmployeeTypeId stays 0, so
                    // @rId is 0, and IsObsolete is fixed to "false", which the drop-down query
                    // filters on, so the new row appears in that list.
                    EmployeeTypeMasterEntity employeeTypeMasterEntity = new EmployeeTypeMasterEntity();
                    employeeTypeMasterEntity.SearchEmployeeTypeId = EmployeeTypeGroupId;
                    employeeTypeMasterEntity.SearchCode = Code;
                    employeeTypeMasterEntity.SearchLocationTitle = FirstName;
                    employeeTypeMasterEntity.IsObsolete = "false";
                    keyValuePairs = await _Common.CreateOrUpdatePrintTemplate(employeeTypeMasterEntity);
                    if (keyValuePairs != null)
                    {
                        // Id "1" means saved: the message crosses the redirect in TempData and the
                        // form starts empty. Id "2" keeps the posted values and shows the error on
                        // the page rendered again.
                        if (keyValuePairs["Id"].ToString() == "1")
                        {
                            TempData["Message"] = keyValuePairs["Tempvalue"].ToString();
                            return RedirectToPage("./Create", new { hdnNavId });
                        }
                        if (keyValuePairs["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = keyValuePairs["Tempvalue"].ToString();
                        }
                    }
                    ddlEmployeeTypeGroupId = await _Common.LoadGenderDropDownList();

                    return Page();
                }

            }
            catch (Exception ex)
            {
                // The exception is logged and the page is rendered again with a generic message.
                TempData["ErrorMessage"] = "Error on loading page";
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
    }
    /// <summary>
    /// Holds the save and the group drop-down query used by the Create, Index and Update pages,
    /// taking OrgId and UserId from SecuritySession.
    /// </summary>
    public class EmployeeTypeMasterCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public EmployeeTypeMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        private clConn clConnObj => new(strConnectionString);

        /// <summary>
        /// Serves both insert and update: the caller sets EmployeeTypeId, and the first cell of the
        /// procedure's first table picks the outcome.
        /// </summary>
        public async Task<Dictionary<string, string>> CreateOrUpdatePrintTemplate(EmployeeTypeMasterEntity employeeTypeMasterEntity)
        {
            IAppCache cache = new CachingService();
            // Stays 0 when the entity is null or the call throws; 0 passes every check below and
            // ends in "Error in Saving Data".
            int Result = 0;
            try
            {
                if (employeeTypeMasterEntity != null)
                {
                    DataSet ds = await clConnObj.getDataSetAsync(@"sHrm.pEmployeeTypeMasterAdd", CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, employeeTypeMasterEntity.EmployeeTypeId),
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                                   clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.NVarChar, employeeTypeMasterEntity.SearchEmployeeTypeId),
                                   clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, employeeTypeMasterEntity.SearchCode),
                                   clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, employeeTypeMasterEntity.SearchLocationTitle),
                                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, employeeTypeMasterEntity.IsObsolete),
                                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, (int)SecuritySession.UserProfile.UserId),
                                   clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, (int)SecuritySession.UserProfile.UserId)
);
                    Result = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // 11 is tested before the general positive case because 11 is itself positive; in the
            // other order it would report "Created SuccessFully". For example, 11 gives the update
            // message, 5 gives the create message, -102 a duplicate code, -103 a duplicate name,
            // and 0 or any other value the generic error.
            if (Result == 11)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.EmployeeTypeMaster, "Update", 0, "Id-" + employeeTypeMasterEntity.EmployeeTypeId.ToString() + ",Name-" + employeeTypeMasterEntity.SearchLocationTitle, 3, 2023, false);
                // After a successful save, drops the cache entry keyed by org id plus
                // "_LoadDropDownsEmployeeTypeMaster"; the delete handler on the Update page
                // removes the same key.
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + "LoadDropDownsEmployeeTypeMaster");
                return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Updated SuccessFully" } };
            }
            if (Result > 0)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.EmployeeTypeMaster, "Create", 0, "Id-" + employeeTypeMasterEntity.EmployeeTypeId.ToString() + ",Name-" + employeeTypeMasterEntity.SearchLocationTitle, 3, 2023, false);
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + "LoadDropDownsEmployeeTypeMaster");
                return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Created SuccessFully" } };
            }
            if (Result == -102)
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Same Code Already Exsists" } };
            }
            if (Result == -103)
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Same Name Already Exsists" } };
            }
            return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Saving Data" } };
        }

        /// <summary>
        /// Returns Code and Title (as Name) for the org's rows with IsObsolete false, sorted by
        /// Title; on any error the empty list is returned so callers can still render.
        /// </summary>
        public async Task<List<SelectListItem>> LoadGenderDropDownList()
        {
            var result = new List<SelectListItem>();
            try
            {
                string Sql = @"SELECT  Code, Title as Name FROM hEmployee.tEmployeeTypeMaster WHERE IsObsolete=@rIsObsolete and OrgId=@rOrgId Order by Title";
                // The bit parameter is given the string "False" from false.ToString(), and OrgId
                // is likewise passed as text.
                IEnumerable<SelectListItem> items = await clConnObj.ExecuteSQLAsync<SelectListItem>(Sql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                result = items.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }
    }

    /// <summary>
    /// Carries the form values for CreateOrUpdatePrintTemplate, which reads only EmployeeTypeId,
    /// SearchEmployeeTypeId, SearchCode, SearchLocationTitle and IsObsolete; the Index page also
    /// maps its list rows into this type.
    /// </summary>
    public class EmployeeTypeMasterEntity
    {
        public int Id { get; set; }
        public string? SearchCode { get; set; }
        public string? SearchLocationTitle { get; set; }
        public int SearchEmployeeTypeId { get; set; }
        public List<SelectListItem> ddlSearchEmployeeType { get; set; }
        public string? IsObsolete { get; set; }
        public int EmployeeTypeId { get; set; }
        public List<SelectListItem> ddlSearchEmployeeTypeId { get; set; }
        public string Code { get; set; }
        public string FirstName { get; set; }
        public string EmployeeTypeGroupId { get; set; }
        public string Title { get; set; }
        public string EmployeeTypeGroupName { get; set; }
        public List<SelectListItem> ddlEmployeeType { get; set; }


    }
}
