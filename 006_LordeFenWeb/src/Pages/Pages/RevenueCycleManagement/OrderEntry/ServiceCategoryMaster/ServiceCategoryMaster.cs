/*
 * Razor page models for a service category master screen, backed by one shared helper class.
 * IndexModel lists and searches the session organisation's records. CreateModel and UpdateModel
 * post through CommonServiceCategoryMaster, which checks for a duplicate code or title, creates or
 * modifies the record, and turns the integer outcome into a dictionary: key "Id" is "1" on success
 * or "2" on failure, and key "TempData" holds the message. Each page builds its connection options
 * from configuration in its constructor and reads hdnNavId from the query string so every redirect
 * carries it forward. UpdateModel's post and delete handlers check permission flags that its
 * constructor computes on each request.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Autofac;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using LordeFen.Core;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.ServiceCategoryMaster
{
    #region Common Class
    /// <summary>
    /// Holds the data access and messaging shared by CreateModel and UpdateModel; it keeps only the
    /// connection options it is given, so a new instance per call is enough.
    /// </summary>
    public class CommonServiceCategoryMaster
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString;
        public CommonServiceCategoryMaster(IOptions<LordeFen.Core.ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        /// <summary>
        /// Each read of this property builds a new clConn, so the query in
        /// GetServiceCategoryTypeList uses three separate instances: one runs the SQL and two build
        /// the parameters.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj { get => new LordeFen.Core.Common.clConn(_strConnectionString); }
        /// <summary>
        /// Also builds a new data access object on every read; InsertOrUpdateServiceCategory and
        /// CheckIfCodeAndTitleAlreadyExists each get their own.
        /// </summary>
        public LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA.ServiceCategoryMasterDB serviceCategoryMasterDB { get => new(_strConnectionString); }

        /// <summary>
        /// Returns the categories of the session organisation that are not obsolete, ordered by
        /// title, for a dropdown. If the query throws, the error is logged and the empty list
        /// created first is returned, so callers get an empty list rather than null.
        /// </summary>
        public async Task<List<SelectListItem>?> GetServiceCategoryTypeList()
        {
            List<SelectListItem> entityTypeList = new List<SelectListItem>();
            try
            {
                // Id and Title are aliased to Value and Text, the property names of
                // SelectListItem; the obsolete flag is bound to false, so only active categories
                // are listed.
                string sql = @"select Id as Value,Title as Text from sCommon.tCategory where IsObsolete=@rIsObsolete and OrgId=@rOrgId Order By Title";
                // Parameter values are passed as strings, so the bit becomes "False" and the
                // organisation id is formatted from the session profile.
                var dd = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, System.Data.CommandType.Text, new[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
                entityTypeList = dd.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(exception: ex, ex.Message);
            }
            return entityTypeList;
        }

        // INSERT OR UPDATE SERVICE CATEGORY MASTER
        public async Task<Dictionary<string, string?>?> InsertOrUpdateServiceCategory(ServiceCategory serviceCategory)
        {
            // GET STATUS FIRST
            int result = 0;
            // The result code drives ErrorAndAuditLogs: -102 means a duplicate code, -103 a
            // duplicate title, 0 means nothing was saved, and a positive value is whatever the
            // create or modify call returned.
            try
            {
                result = await CheckIfCodeAndTitleAlreadyExists(serviceCategory);

                // Saving happens only when the duplicate check returned 0.
                if (result == 0)
                {
                    // An Id above zero takes the update path. Before modifying, the record is read
                    // back by Id and session OrgId and changed only if it is returned. A record
                    // outside the organisation leaves result at 0, which becomes "Error in
                    // Updating Data".
                    if (serviceCategory.Id > 0)
                    {
                        var ownedRecords = await serviceCategoryMasterDB.GetServiceCategoryRecords(new ServiceCategory() { Id = serviceCategory.Id, OrgId = SecuritySession.UserProfile.OrgId });
                        if (ownedRecords != null && ownedRecords.Any(r => r.Id == serviceCategory.Id))
                        {
                            // OrgId is overwritten with the session value, so the modify call
                            // always targets the caller's organisation whatever the model carried.
                            serviceCategory.OrgId = SecuritySession.UserProfile.OrgId;
                            result = serviceCategoryMasterDB.ModifyServiceCategory(serviceCategory, SecuritySession.UserProfile.UserId);
                        }
                    }
                    else
                    {
                        // Every Id of zero or below comes here and is created under the session
                        // user.
                        result = serviceCategoryMasterDB.CreateServiceCategory(serviceCategory, SecuritySession.UserProfile.UserId);
                    }
                }
            }
            catch (Exception ex)
            {
                // After an exception, result keeps its last value (0 or a duplicate code), so a
                // message is still produced below.
                Serilog.Log.Error(exception: ex, ex.Message);
            }
            // Runs on every path, including after an exception, so the caller always gets a
            // dictionary with both keys.
            Dictionary<string, string?>? operationMessage = await ErrorAndAuditLogs(serviceCategory, result);
            return operationMessage;
        }
        // CHECK IF CODE AND SERVICE CATEGORY TITLE ALREADY EXISTS
        private async Task<int> CheckIfCodeAndTitleAlreadyExists(ServiceCategory serviceCategory)
        {
            // Loads the organisation's records with a search carrying only OrgId and compares each
            // one in memory. The comparison is case-insensitive, and only the incoming values are
            // trimmed. Example: an existing {Id 5, Code "AB"} against an incoming {Id 0, Code " ab
            // "} gives -102; the same values with Id 5 are skipped as the record itself, giving 0.
            int result = 0;
            try
            {
                var search = new ServiceCategory() { OrgId = SecuritySession.UserProfile.OrgId };
                var serviceCategoryList = await serviceCategoryMasterDB.GetServiceCategoryRecords(search);
                if (serviceCategoryList != null)
                {
                    foreach (var dbRecord in serviceCategoryList)
                    {
                        // On each record the code is tested before the title, so a record matching
                        // both reports -102, and the first matching record ends the scan.
                        if (dbRecord.Code.ToUpper() == serviceCategory.Code.Trim().ToUpper() && dbRecord.Id != serviceCategory.Id)
                        {
                            result = -102;
                            return result;
                        }
                        else if (dbRecord.Title.ToUpper() == serviceCategory.Title.Trim().ToUpper() && dbRecord.Id != serviceCategory.Id)
                        {
                            result = -103;
                            return result;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A null Code or Title on either side throws inside the loop; the exception is
                // logged and the method returns 0, the no-duplicate value.
                Serilog.Log.Error(exception: ex, ex.Message);
            }
            return result;
        }
        // RETURN MESSAGE AFTER CHECKING ERRORS-AUDIT-LOGS
        private static async Task<Dictionary<string, string?>?> ErrorAndAuditLogs(ServiceCategory serviceCategory, int result)
        {
            // A positive result with Id above zero is an update. An audit entry is written only
            // when the session has a non-empty SessionId; the success message is returned either
            // way.
            if (result > 0 && serviceCategory.Id > 0)
            {
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 3, "Update", serviceCategory.Id, $"Id-{serviceCategory.Id} Code-{serviceCategory.Code} Title-{serviceCategory.Title}", 3, 2023, false, false, null);
                }
                // Pages test "Id" equal to "1" to decide on a redirect and copy "TempData" into
                // TempData["Message"].
                return new Dictionary<string, string?> { { "Id", "1" }, { "TempData", "Updated Successfully" } };
            }
            else if (result > 0 && serviceCategory.Id == 0)
            {
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 3, "Create", serviceCategory.Id, $"Id-{serviceCategory.Id} Code-{serviceCategory.Code} Title-{serviceCategory.Title}", 3, 2023, false, false, null);
                }
                return new Dictionary<string, string?> { { "Id", "1" }, { "TempData", "Created Successfully" } };
            }
            else if (result == -102)
            {
                return new Dictionary<string, string?> { { "Id", "2" }, { "TempData", "Code Already Exists" } };
            }
            else if (result == -103)
            {
                return new Dictionary<string, string?> { { "Id", "2" }, { "TempData", "Name Already Exists" } };
            }
            else if (serviceCategory.Id == 0)
            {
                return new Dictionary<string, string?> { { "Id", "2" }, { "TempData", "Error in Creating Data" } };
            }
            return new Dictionary<string, string?> { { "Id", "2" }, { "TempData", "Error in Updating Data" } };
        }
    }
    #endregion Common Class
    #region CREATE 
    /// <summary>
    /// Page model for adding a category; its posted model never sets Id, so the shared helper
    /// always takes the create path.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public int serviceCategoryMasterId { get; set; }
        [BindProperty, Required]
        public string Code { get; set; }
        [BindProperty, Required]
        public string Title { get; set; }
        [BindProperty, Required]
        public int ServiceItemTypeId { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        public List<SelectListItem>? ddlServiceItemType { get; set; }
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Builds a new helper on every read, wrapping the options loaded from configuration in the
        /// constructor.
        /// </summary>
        public CommonServiceCategoryMaster commonServiceCategory { get => new CommonServiceCategoryMaster(strConnectionString); }
        /// <summary>
        /// The base class receives the injected options, but this page uses options rebuilt from
        /// configuration. An absent hdnNavId makes the string cast null and Convert.ToInt32 return
        /// 0; a non-numeric value throws, and the exception is logged while the page keeps its
        /// defaults.
        /// </summary>
        public CreateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                this.ScreenName = SetScreenTitle((int)BaseFrameworkBE.RevenueCycleManagementScreenId.OrderEntry.ServiceCategoryMaster, strConnectionString);
                this.hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(exception: ex, ex.Message);
            }
        }
        /// <summary>
        /// Only loads the category dropdown; the bound fields start empty.
        /// </summary>
        public async Task OnGet()
        {
            this.ddlServiceItemType = await commonServiceCategory.GetServiceCategoryTypeList();
        }
        /// <summary>
        /// Failed validation returns the page straight away with an error; no data access runs on
        /// that path.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (ModelState.IsValid == false)
            {
                TempData["ErrorMessage"] = "Please Fill All Required Fields";
                return Page();
            }
            try
            {
                if (ModelState.IsValid)
                {
                    // Id is left at 0 here, which ErrorAndAuditLogs also relies on to choose the
                    // "Created" message.
                    ServiceCategory serviceCategory = new ServiceCategory
                    { OrgId = SecuritySession.UserProfile.OrgId, Code = Code, Title = Title, ServiceItemType = ServiceItemTypeId, IsObsolete = IsObsolete };
                    var result = await commonServiceCategory.InsertOrUpdateServiceCategory(serviceCategory);
                    // On success the handler redirects to a fresh Create page so a refresh cannot
                    // repost; TempData carries the message across the redirect.
                    if (result["Id"] == "1")
                    {
                        TempData["Message"] = result["TempData"];
                        return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                    }
                    else if (result["Id"] == "2")
                    {
                        TempData["ErrorMessage"] = result["TempData"];
                    }
                    else
                    {
                        TempData["ErrorMessage"] = result["TempData"];
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(exception: ex, ex.Message);
            }
            // Page model state is not kept between requests, so the dropdown is reloaded before
            // redisplaying the posted values with the error.
            this.ddlServiceItemType = await commonServiceCategory.GetServiceCategoryTypeList();
            return Page();
        }
    }
    #endregion CREATE
    #region INDEX
    /// <summary>
    /// Page model listing the organisation's categories, filtered by the optional code and name
    /// search fields.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        public readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string? SearchCode { get; set; }
        [BindProperty]
        public string? SearchName { get; set; }
        public LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA.ServiceCategoryMasterDB CategoryMasterDB { get => new(strConnectionString); }
        public CommonServiceCategoryMaster commonServiceCategory { get => new CommonServiceCategoryMaster(strConnectionString); }
        /// <summary>
        /// Starts as an empty list so the view can enumerate it even when loading fails.
        /// </summary>
        public List<ServiceCategory> ServiceCategoryList = new List<ServiceCategory>();
        /// <summary>
        /// Unlike CreateModel, there is no try block here, so a non-numeric hdnNavId throws out of
        /// the constructor.
        /// </summary>
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            strConnectionString = getconnectionstring(configuration);
            this.ScreenName = SetScreenTitle((int)BaseFrameworkBE.RevenueCycleManagementScreenId.OrderEntry.ServiceCategoryMaster, strConnectionString);
            GetPermission();
        }
        /// <summary>
        /// Only the create permission is computed here.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.OrderEntry.ServiceCategoryMaster, BaseFrameworkBE.PermissionType.Create);
        }
        /// <summary>
        /// On GET the search properties are not bound (BindProperty binds only on POST by default),
        /// so the list is unfiltered apart from the organisation.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await GetServiceCategoryMaster();
            }
            catch (Exception ee)
            {
                Serilog.Log.Error(exception: ee, ee.Message);
            }
        }
        /// <summary>
        /// The search form posts here; the bound SearchCode and SearchName narrow the same query
        /// GET runs.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await GetServiceCategoryMaster();
            }
            catch (Exception ee)
            {
                Serilog.Log.Error(exception: ee, ee.Message);
            }
        }
        /// <summary>
        /// ServiceCategoryList is assigned only if the query succeeds; on an exception the caller
        /// logs it and the list stays empty.
        /// </summary>
        private async Task GetServiceCategoryMaster()
        {
            var search = new ServiceCategory();
            search.Code = this.SearchCode;
            search.Title = this.SearchName;
            search.OrgId = SecuritySession.UserProfile.OrgId;
            ServiceCategoryList = await CategoryMasterDB.GetServiceCategoryRecords(search);
        }
    }
    #endregion INDEX
    #region UPDATE
    /// <summary>
    /// Page model for viewing, editing and deleting one category, addressed by an encoded id.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public int serviceCategoryMasterId { get; set; }
        [BindProperty, Required]
        public string Code { get; set; }
        [BindProperty, Required]
        public string Title { get; set; }
        [BindProperty, Required]
        public int ServiceItemTypeId { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        public List<SelectListItem>? ddlServiceItemType { get; set; }
        public CommonServiceCategoryMaster commonServiceCategory { get => new CommonServiceCategoryMaster(strConnectionString); }
        public LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA.ServiceCategoryMasterDB serviceCategoryMasterDB { get => new(strConnectionString); }
        public LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB commonUtilityDB { get => new(strConnectionString); }
        /// <summary>
        /// Permissions are evaluated on every request, before any handler runs, so OnPost and
        /// OnPostDelete can test them first.
        /// </summary>
        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            this.ScreenName = SetScreenTitle((int)BaseFrameworkBE.RevenueCycleManagementScreenId.OrderEntry.ServiceCategoryMaster, strConnectionString);
            this.hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
        public void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.OrderEntry.ServiceCategoryMaster, BaseFrameworkBE.PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.OrderEntry.ServiceCategoryMaster, BaseFrameworkBE.PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.OrderEntry.ServiceCategoryMaster, BaseFrameworkBE.PermissionType.Delete);
        }
        /// <summary>
        /// The id arrives encoded and is decoded before conversion. A decode or conversion failure
        /// redirects to Index with "Record Not Found". Errors while loading are swallowed inside
        /// GetAndAssignValueToControls, and an id with no matching record shows an empty form.
        /// </summary>
        public async Task<IActionResult> OnGet(string id)
        {
            try
            {
                id = LordeFen.Core.Common.Common.Decode(id);
                await GetAndAssignValueToControls(Convert.ToInt32(id));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(exception: ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = this.hdnNavId });
            }
            this.ddlServiceItemType = await commonServiceCategory.GetServiceCategoryTypeList();
            return Page();
        }
        public async Task<IActionResult> OnPost()
        {
            // Permission is checked before validation, so a user without edit rights is sent to
            // Index even with invalid input.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to modify this record";
                return RedirectToPage("./Index", new { hdnNavId = this.hdnNavId });
            }
            if (ModelState.IsValid == false)
            {
                TempData["ErrorMessage"] = "Please Fill All Required Fields";
                // Invalid input redirects back to this page with the id re-encoded, so the form is
                // reloaded from the database and the posted edits are dropped.
                return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(serviceCategoryMasterId.ToString()), hdnNavId = this.hdnNavId });
            }
            try
            {
                if (ModelState.IsValid)
                {
                    // Marking a record obsolete is refused when CheckForReferalIntigrity reports
                    // the row is referenced; saving without that flag skips the check.
                    if (IsObsolete == true)
                    {
                        CommonUtility commonUtility = new CommonUtility();
                        commonUtility.TableEnumValue = TableEnum.OrderEntry_ServiceCategoryMaster;
                        commonUtility.IsScreenNameReturn = false;
                        commonUtility.TableRowId = Convert.ToInt32(serviceCategoryMasterId);
                        if (await commonUtilityDB.CheckForReferalIntigrity(commonUtility) == true)
                        {
                            TempData["ErrorMessage"] = "Reffered Record Cannot be Inactive";
                            return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(serviceCategoryMasterId.ToString()), hdnNavId = this.hdnNavId });
                        }
                    }
                    // serviceCategoryMasterId comes from the posted hidden field; a value of 0
                    // skips saving and simply redisplays the form.
                    if (serviceCategoryMasterId > 0)
                    {
                        ServiceCategory serviceCategory = new ServiceCategory
                        {
                            Id = serviceCategoryMasterId,
                            OrgId = SecuritySession.UserProfile.OrgId,
                            Code = Code,
                            Title = Title,
                            ServiceItemType = ServiceItemTypeId,
                            IsObsolete = IsObsolete
                        };
                        var result = await commonServiceCategory.InsertOrUpdateServiceCategory(serviceCategory);
                        if (result["Id"] == "1")
                        {
                            TempData["Message"] = result["TempData"];
                            // A successful update also redirects to the Create page, not back to
                            // this record.
                            return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                        }
                        else if (result["Id"] == "2")
                        {
                            TempData["ErrorMessage"] = result["TempData"];
                        }
                        else
                        {
                            TempData["ErrorMessage"] = result["TempData"];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(exception: ex, ex.Message);
            }
            this.ddlServiceItemType = await commonServiceCategory.GetServiceCategoryTypeList();
            return Page();
        }
        /// <summary>
        /// Queries by Id within the session organisation and copies fields onto the bound
        /// properties. If several rows come back, the last one wins; if none, the properties keep
        /// their defaults.
        /// </summary>
        private async Task GetAndAssignValueToControls(int id)
        {
            try
            {
                ServiceCategory serviceCategory = new ServiceCategory();
                serviceCategory.Id = id;
                serviceCategory.OrgId = SecuritySession.UserProfile.OrgId;
                var list = await serviceCategoryMasterDB.GetServiceCategoryRecords(serviceCategory);
                foreach (ServiceCategory record in list)
                {
                    serviceCategoryMasterId = record.Id;
                    Code = record.Code;
                    Title = record.Title;
                    ServiceItemTypeId = record.ServiceItemType;
                    IsObsolete = record.IsObsolete;
                }
                return;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(exception: ex, ex.Message);
            }
        }
        /// <summary>
        /// Delete needs its own permission. DeleteRecord receives the organisation id, the record
        /// id and a table name string, and its status is mapped: 1 success, 0 failure, -101
        /// referenced.
        /// </summary>
        public async Task<ActionResult> OnPostDelete()
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete this record";
                return RedirectToPage("./Index", new { hdnNavId = this.hdnNavId });
            }
            try
            {
                if (serviceCategoryMasterId > 0)
                {
                    int deleteStatus = 0;
                    deleteStatus = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), Convert.ToInt32(serviceCategoryMasterId), "sOrderEntry.tServiceSubGroupMaster");
                    // Only a status of 1 writes an audit entry (when a session id exists) and
                    // redirects to Create.
                    if (deleteStatus == 1)
                    {
                        TempData["Message"] = "Deleted Successsfully";
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 3, "Delete", Convert.ToInt32(serviceCategoryMasterId), $"Id-{serviceCategoryMasterId}", 3, 2023, false, false, null);
                        }
                        return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                    }
                    else if (deleteStatus == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (deleteStatus == -101)
                    {
                        TempData["ErrorMessage"] = "Record referred can not be deleted";
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(exception: ex, ex.Message);
            }
            this.ddlServiceItemType = await commonServiceCategory.GetServiceCategoryTypeList();

            // Every path except success, including an id of 0 or a caught exception, returns to
            // this record's Update page with the id re-encoded.
            return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(serviceCategoryMasterId.ToString()), hdnNavId = this.hdnNavId });
        }
    }
    #endregion UPDATE
}
