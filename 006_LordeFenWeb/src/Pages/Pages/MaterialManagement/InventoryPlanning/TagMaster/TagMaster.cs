/*
 * Provides create, search, update and delete screens for item tag records on top of one helper
 * class that runs stored procedures. Each page model reads its connection options from
 * configuration and builds a new CommonTagMaster whenever its property is read. It sets its
 * permission flags in the constructor from the Read, Update, Delete tuple. Handlers copy bound
 * form fields and the session's org and location into an ItemTag and pass it to the helper. The
 * helper turns stored procedure results into a list, a return code, or a two-entry dictionary
 * whose "Id" is "1" for success or "2" for failure and whose "TempData" holds the message.
 * Handlers put that message into TempData and redirect. Exceptions are logged and swallowed at
 * every level, so failures reach the pages as empty lists, zero codes or error messages.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.TagMaster;

/// <summary>
/// Shared data access for tag records. It holds no state besides the connection options, and every
/// public method reads the org and user from SecuritySession.
/// </summary>
public class CommonTagMaster
{
    /// <summary>
    ///     sIp.pItemTagMasterGet
    /// </summary>
    private const string _GetTagMasterData = "[sIp].[pItemTagMasterGet]";

    /// <summary>
    ///     sIp.pItemTagMasterADDUpdate
    /// </summary>
    private const string _CreateUpdateTagMasterData = "[sIp].[pItemTagMasterADDUpdate]";

    /// <summary>
    ///     [sCommon].[pRecordRemove]
    /// </summary>
    private const string _RecordRemove = "sCommon.pRecordRemove";

    /// <summary>
    /// Used for every clConn this class creates; it is never replaced after construction.
    /// </summary>
    private readonly IOptions<ConnectionStrings> strConnectionString;

    public CommonTagMaster(IOptions<ConnectionStrings> _strConnectionString)
    {
        try
        {
            strConnectionString = _strConnectionString;
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
    }

    /// <summary>
    /// Tuple order is Read, Update, Delete. Callers pick flags by position: the Create and Index
    /// pages use Item1 as AllowCreate, and the Update page uses Item2 and Item3.
    /// </summary>
    public Tuple<bool, bool, bool> GetPermission()
    {
        return new Tuple<bool, bool, bool>(
            SecurityHelper.IsTaskPermissionAllowed(TaskId.InventoryManagement.TagMaster,
                PermissionType.Read),
            SecurityHelper.IsTaskPermissionAllowed(TaskId.InventoryManagement.TagMaster,
                PermissionType.Update),
            SecurityHelper.IsTaskPermissionAllowed(TaskId.InventoryManagement.TagMaster,
                PermissionType.Delete)
        );
    }

    /// <summary>
    /// Expression-bodied, so each reference constructs a separate clConn. The mapper call and the
    /// query call in GetTagMasterDetails therefore run on different instances.
    /// </summary>
    private clConn clConnObj => new(strConnectionString);

    /// <summary>
    ///     Gettagmaster details
    /// </summary>
    /// <param name="TagMasterEntities"></param>
    /// <returns></returns>
    public async Task<List<ItemTag>> GetTagMasterDetails(ItemTag TagMasterEntities)
    {
        // Stays empty if the query throws, so callers cannot tell a failure from a search with no
        // matches.
        var TagMasterList = new List<ItemTag>();
        try
        {
            // Pairs "Title" with "Name", matching the @rTitle parameter that carries ItemTag.Name.
            clConnObj.customMapper<ItemTag>(new Dictionary<string, string>
                { { "Title", "Name" } });
            // @rIsWildCardSearch receives IsObsolete as text, "True" or "False" from
            // bool.ToString(). The Index page sets it true, and the Update page's lookups leave it
            // at the default false. The org filter always comes from the session, not from the
            // entity.
            var Result = await clConnObj.ExecuteSQLAsync<ItemTag>(_GetTagMasterData,
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, TagMasterEntities.Id.ToString()),
                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, TagMasterEntities.Code),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, TagMasterEntities.Name),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, TagMasterEntities.LocationId),
                clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.NVarChar, TagMasterEntities.IsObsolete.ToString()));
            // Copies the stored procedure rows into the list that is returned.
            TagMasterList = Result.ToList();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        // OnPostDelete relies on this: an empty list, whether from no match or a logged exception,
        // is reported as "Record Not Found".
        return TagMasterList;
    }

    /// <summary>
    ///     Insert Or Update Data
    /// </summary>
    /// <param name="TagMasterEntities"></param>
    /// <returns></returns>
    public async Task<Dictionary<string, string>> InsertOrUpdateData(ItemTag TagMasterEntities)
    {
        // Stays 0 when the call throws. That falls through to the generic error messages at the
        // end.
        var Result = 0;
        try
        {
            // Both the created and updated user id come from the session UserId, cast to int. @rId
            // decides insert versus update through the branches below: 0 is handled as a create.
            var obj = await clConnObj.ExecuteSQLScalarAsync(_CreateUpdateTagMasterData,
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, TagMasterEntities.Id.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, TagMasterEntities.Code),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, TagMasterEntities.Name),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, TagMasterEntities.LocationId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, TagMasterEntities.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, (int)SecuritySession.UserProfile.UserId),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, (int)SecuritySession.UserProfile.UserId),
                clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, TagMasterEntities.OrderIndex.ToString()));
            // Convert.ToInt32 turns a null scalar into 0, which also ends in the generic error.
            Result = Convert.ToInt32(obj);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        // Success requires a scalar above 1, and a positive Id means update. For example, a result
        // of 57 with Id 12 returns "Updated Successfully", while a result of 1 falls through to
        // "Error in Updating Data".
        if (Result > 1 && TagMasterEntities.Id > 0)
        {
            // The audit entry is written only when the session has an id. Success is returned
            // either way.
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId, (int)MaterialManagementScreenId.InventoryPlanning.TagMaster,
                    "Update", TagMasterEntities.Id, "Id-" + TagMasterEntities.Id + " Code-" + TagMasterEntities.Code + " Title-" + TagMasterEntities.Name,
                    3, 2023, false);
            }
            return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Updated Successfully" } };
        }
        // Create path. The audit entry records Id 0 here, so its text holds only code and title.
        if (Result > 1 && TagMasterEntities.Id == 0)
        {
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId, (int)MaterialManagementScreenId.InventoryPlanning.TagMaster,
                    "Create", TagMasterEntities.Id, " Code-" + TagMasterEntities.Code + " Title-" + TagMasterEntities.Name,
                    3, 2023, false);
            }
            return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Created Successfully" } };
        }
        // -102 and -103 map to the duplicate-code and duplicate-name messages. No negative value
        // can reach the success branches above, so their order does not matter.
        if (Result == -102)
            return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Code Already Exists" } };
        if (Result == -103)
            return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Name Already Exists" } };
        // Any other result, such as 0, 1 or an unlisted negative, gives a generic message chosen
        // by whether the entity was new.
        if (TagMasterEntities.Id == 0)
            return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Creating Data" } };
        return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Updating Data" } };
    }

    /// <summary>
    ///     Delete TagMaster
    ///     - sCommon.pRecordRemove
    /// </summary>
    /// <param name="tagmastertid"></param>
    /// <returns></returns>
    public async Task<int> DeleteTagMaster(int tagmastertid)
    {
        // Stays 0 on exception. OnPostDelete treats only a value above 0 as deleted.
        var ReturnCode = 0;
        try
        {
            // Uses the shared removal procedure, naming the tag table explicitly as a string.
            ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_RecordRemove,
                CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, tagmastertid.ToString()),
                clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sIp.tItemTagMaster")));
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        return ReturnCode;
    }
}

/// <summary>
/// Create page: validates the two required fields and inserts a new tag.
/// </summary>
public class CreateModel : MasterPageModel
{
    private readonly IOptions<ConnectionStrings> strConnectionString;

    public CreateModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString,
        IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
    {
        try
        {
            // The helper and screen title use the connection options rebuilt from configuration.
            // The injected options go only to the base class.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(MaterialManagementScreenId.InventoryPlanning.TagMaster, strConnectionString);
            // Any exception in this block is logged and skips the remaining lines, leaving
            // AllowCreate false.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            var tup = commonTagMaster.GetPermission();
            // AllowCreate is taken from the Read flag, Item1 of the permission tuple.
            AllowCreate = tup.Item1;
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
    }

    public string ScreenName { get; set; }

    /// <summary>
    /// Carried through every redirect so that the navigation state survives the round trip.
    /// </summary>
    [BindProperty] public int? hdnNavId { get; private set; }

    public bool AllowCreate { get; set; }

    [BindProperty]
    [Required]
    public string Title { get; set; }

    [BindProperty]
    [Required]
    public string Code { get; set; }

    /// <summary>
    /// A new helper instance on each access.
    /// </summary>
    public CommonTagMaster commonTagMaster => new(strConnectionString);

    private clConn clConnObj => new(strConnectionString);

    /// <summary>
    ///     On Post
    /// </summary>
    /// <returns></returns>
    public async Task<ActionResult> OnPost()
    {
        try
        {
            // Fails when Title or Code is missing, because both are [Required].
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill All Required Fields";
                return Page();
            }
            // Id keeps its default of 0, so InsertOrUpdateData takes the create path and the
            // "Created" message.
            var TagMasterEntities = new ItemTag();
            TagMasterEntities.OrgId = (short)SecuritySession.UserProfile.OrgId;
            TagMasterEntities.Code = Code;
            TagMasterEntities.Name = Title;
            TagMasterEntities.LocationId = SecuritySession.UserProfile.LocationId;
            // Registers the mapping on a clConn instance that is created only for this call.
            clConnObj.customMapper<ItemTag>(new Dictionary<string, string>
                { { "CreateUserId", "CreatedBy" }, { "UpdateUserid", "UpdatedBy" } });
            var tup = await commonTagMaster.InsertOrUpdateData(TagMasterEntities);
            // On success it redirects back to an empty Create form (post-redirect-get). Both
            // failure branches below set the same ErrorMessage.
            if (tup["Id"] == "1")
            {
                TempData["Message"] = tup["TempData"];
                return RedirectToPage("./Create", new { hdnNavId });
            }
            if (tup["Id"] == "2")
                TempData["ErrorMessage"] = tup["TempData"];
            else
                TempData["ErrorMessage"] = tup["TempData"];
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        // Reached after a failed save or an exception, and redisplays the form with its posted
        // values.
        return Page();
    }
}

/// <summary>
/// List page: runs the tag search on both GET and POST.
/// </summary>
public class IndexModel : MasterPageModel
{
    private readonly IOptions<ConnectionStrings> strConnectionString;
    /// <summary>
    /// Initialised so the view gets an empty list when the search fails.
    /// </summary>
    public List<ItemTag> TagMasterList = new();

    public IndexModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString,
        IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
    {
        try
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(MaterialManagementScreenId.InventoryPlanning.TagMaster, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            var tup = commonTagMaster.GetPermission();
            AllowCreate = tup.Item1;
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
    }

    public string ScreenName { get; set; }

    public bool AllowCreate { get; set; }

    [BindProperty]
    public string Title { get; set; }

    [BindProperty] public int? hdnNavId { get; private set; }

    [BindProperty]
    public string Code { get; set; }

    public CommonTagMaster commonTagMaster => new(strConnectionString);
    private clConn clConnObj => new(strConnectionString);

    /// <summary>
    /// A GET has no bound filters, so Code and Title are null and become empty strings in the
    /// search.
    /// </summary>
    public async Task OnGet()
    {
        try
        {
            await OnSearchClick();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
    }

    /// <summary>
    /// A POST binds Code and Title from the search form and filters by them.
    /// </summary>
    public async Task OnPost()
    {
        try
        {
            await OnSearchClick();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
    }

    private async Task OnSearchClick()
    {
        try
        {
            var TagMasterEntities = new ItemTag();
            TagMasterEntities.OrgId = (short)SecuritySession.UserProfile.OrgId;
            // Null filters become "" so the stored procedure never receives a null code or title.
            TagMasterEntities.Code = Code ?? "";
            TagMasterEntities.Name = Title ?? "";
            TagMasterEntities.LocationId = SecuritySession.UserProfile.LocationId;
            // Sent as "True" in @rIsWildCardSearch by GetTagMasterDetails.
            TagMasterEntities.IsObsolete = true;
            clConnObj.customMapper<ItemTag>(new Dictionary<string, string>
                { { "CreateUserId", "CreatedBy" }, { "UpdateUserid", "UpdatedBy" } });
            TagMasterList = await commonTagMaster.GetTagMasterDetails(TagMasterEntities);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
    }
}

/// <summary>
/// Edit page: loads one tag by encoded id, saves changes, and handles deletion.
/// </summary>
public class UpdateModel : MasterPageModel
{
    /// <summary>
    /// Assigned last in the constructor. If an earlier line throws it stays null, and
    /// commonFunction is built with a null configuration.
    /// </summary>
    public readonly IConfiguration Configuration;
    private readonly IOptions<ConnectionStrings> strConnectionString;

    /// <summary>
    ///     Update Model
    /// </summary>
    public UpdateModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString,
        IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
    {
        try
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(MaterialManagementScreenId.InventoryPlanning.TagMaster, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            var tup = commonTagMaster.GetPermission();
            // Update permission controls edit and Delete permission controls delete. Neither flag
            // is bound, so a post cannot set them.
            AllowEdit = tup.Item2;
            AllowDelete = tup.Item3;

            Configuration = configuration;
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
    }

    public string ScreenName { get; set; }

    public bool AllowEdit { get; set; }

    public bool AllowDelete { get; set; }

    [BindProperty] public int? hdnNavId { get; private set; }

    [BindProperty] public int TagMasterId { get; set; }

    [BindProperty]
    [Required]
    public string Title { get; set; }

    [BindProperty]
    [Required]
    public string Code { get; set; }

    [BindProperty]
    public bool IsObsolete { get; set; }

    public CommonTagMaster commonTagMaster => new(strConnectionString);

    /// <summary>
    /// A new instance on each access, used only for reference checks.
    /// </summary>
    public CommonFunction commonFunction => new(strConnectionString, Configuration);

    /// <summary>
    ///     On Get
    /// </summary>
    /// <param name="tagmastertid"></param>
    /// <returns></returns>
    public async Task<IActionResult> OnGet(string tagmastertid)
    {
        try
        {
            tagmastertid = LordeFen.Core.Common.Common.Decode(tagmastertid);
            if (int.Parse(tagmastertid) > 0)
            {
                var TagMasterEntities = new ItemTag();
                TagMasterEntities.Id = Convert.ToInt32(tagmastertid);
                TagMasterId = Convert.ToInt32(tagmastertid);
                var TagMasterDetails = await commonTagMaster.GetTagMasterDetails(TagMasterEntities);
                foreach (var item in TagMasterDetails)
                {
                    Code = item.Code;
                    Title = item.Name;
                    IsObsolete = item.IsObsolete;
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            TempData["ErrorMessage"] = "Record Not Found";
            return RedirectToPage("./Index", new { hdnNavId });
        }
        return Page();
    }

    /// <summary>
    ///     Update Data
    /// </summary>
    /// <returns></returns>
    public async Task<IActionResult> OnPost()
    {
        try
        {
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill All Required Fields";
                // The id is encoded again so that OnGet's Decode can read it back.
                return RedirectToPage("./Update", new { tagmastertid = LordeFen.Core.Common.Common.Encode(TagMasterId.ToString()), hdnNavId });
            }
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You Do Not Have Permission To Edit";
                return RedirectToPage("./Index", new { hdnNavId });
            }
            ItemTag masterEntity = new();
            masterEntity.Id = TagMasterId;
            masterEntity.Code = Code;
            masterEntity.Name = Title;
            masterEntity.IsObsolete = IsObsolete;
            // OrgId is left unset. InsertOrUpdateData takes the org from the session anyway.
            masterEntity.LocationId = SecuritySession.UserProfile.LocationId;
            
            var isReferencedalready = false;
            // Only setting a tag obsolete is blocked by references. Clearing the flag skips the
            // check.
            if (IsObsolete)
            {
                isReferencedalready = await commonFunction.IsReferedInTransaction(Convert.ToInt32(TagMasterId), TableEnum.Ip_TagMaster, true);
                if (isReferencedalready)
                {
                    TempData["ErrorMessage"] = "Referred Record Cannot Be InActive";
                    return RedirectToPage("./Update", new { tagmastertid = LordeFen.Core.Common.Common.Encode(TagMasterId.ToString()), hdnNavId });
                }
            }
            
            var tup = await commonTagMaster.InsertOrUpdateData(masterEntity);
            if (tup["Id"] == "1")
            {
                TempData["Message"] = tup["TempData"];
                // A successful edit goes to the Create page, not back to this record.
                return RedirectToPage("./Create", new { hdnNavId });
            }
            if (tup["Id"] == "2")
                TempData["ErrorMessage"] = tup["TempData"];
            else
                TempData["ErrorMessage"] = tup["TempData"];
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }
        // Reached after a failed save or an exception. Any ErrorMessage set above is shown by the
        // reloaded Update page.
        return RedirectToPage("./Update", new { tagmastertid = LordeFen.Core.Common.Common.Encode(TagMasterId.ToString()), hdnNavId });
    }

    /// <summary>
    ///     On Delete
    /// </summary>
    /// <returns></returns>
    public async Task<IActionResult> OnPostDelete()
    {
        try
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You Do Not Have Permission To Delete";
                return RedirectToPage("./Index", new { hdnNavId });
            }
            if (TagMasterId > 0)
            {
                // Looks the record up under the session's org. No rows, including a failed query,
                // is treated as not found.
                var ownedRecords = await commonTagMaster.GetTagMasterDetails(new ItemTag { Id = TagMasterId });
                if (ownedRecords.Count == 0)
                {
                    TempData["ErrorMessage"] = "Record Not Found";
                    return RedirectToPage("./Index", new { hdnNavId });
                }
                var isReferencedalready = 0;
                // The reference check result is converted to int, so true becomes 1 and blocks
                // deletion.
                isReferencedalready =
                    Convert.ToInt32(await commonFunction.IsReferedInTransaction(Convert.ToInt32(TagMasterId), TableEnum.Ip_TagMaster, true));
                if (isReferencedalready > 0)
                {
                    TempData["ErrorMessage"] = "Reference Record Cannot Be Deleted";
                    return RedirectToPage("./Update", new { tagmastertid = LordeFen.Core.Common.Common.Encode(TagMasterId.ToString()), hdnNavId });
                }
                var DeleteTagMasterCd = 0;
                // 0 means failure or a logged exception. It falls to the final redirect without
                // any message.
                DeleteTagMasterCd = await commonTagMaster.DeleteTagMaster(Convert.ToInt32(TagMasterId));
                if (DeleteTagMasterCd > 0)
                {
                    TempData["Message"] = "Deleted Successfully";
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        // Audited only when the session has an id, and only after the removal
                        // returned a positive code.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                            SecuritySession.UserProfile.SessionId, (int)MaterialManagementScreenId.InventoryPlanning.TagMaster,
                            "Delete", TagMasterId, "Id-" + TagMasterId, 3, 2023, false);
                    }
                    return RedirectToPage("./Create", new { hdnNavId });
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        // Reached when the id is 0 or below, the delete returned 0 or less, or an exception
        // occurred. This handler sets no message on this path.
        return RedirectToPage("./Update", new { tagmastertid = LordeFen.Core.Common.Common.Encode(TagMasterId.ToString()), hdnNavId });
    }
}
