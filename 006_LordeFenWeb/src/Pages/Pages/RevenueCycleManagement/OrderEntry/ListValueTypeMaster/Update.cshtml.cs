/*
 * Page model for editing one list value type and its child list values, and for deleting either
 * the type or one child row. The constructor sets the connection, screen title, navigation id and
 * the edit and delete flags, which every handler checks before doing work. OnGet decodes the id
 * from the query and loads the type and its rows. The two save and row-delete handlers take JSON
 * bodies and answer with JSON or a bad request. The type delete answers with redirects and
 * TempData messages.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Framework;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.ListValueTypeMaster
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Holds the settings from getconnectionstring, not the injected options that go to the
        /// base class; CommonListViewType and CommonUtilityDB both use it.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        /// <summary>
        /// Read from the query string in the constructor and passed back on every redirect so that
        /// the navigation state survives.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public long ListValueTypeMasterId { get; set; }

        [BindProperty]
        public string ListValueTypeCode { get; set; }

        [BindProperty]
        public string ListValueTypeName { get; set; }

        [BindProperty]
        public string ListValueCode { get; set; }

        [BindProperty]
        public string ListValueName { get; set; }

        /// <summary>
        /// Child rows of the type: OnGet loads them, OnPostSave sends them to the database and
        /// OnPostDeleteListValueMaster returns them as JSON.
        /// </summary>
        [BindProperty]
        public List<ListValueMaster> ListValueMasterList { get; set; }
        [BindProperty]

        public bool IsObsolete { get; set; } = false;

        /// <summary>
        /// Runs for every request, so title, hdnNavId and permissions are ready before any handler
        /// starts. A missing hdnNavId query value becomes a null string, and Convert.ToInt32 turns
        /// that into 0.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor,_strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)ClinicalInformationScreenId.Diagnostic.ListValueTypeMaster, strConnectionString);
            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            SetPermission();
        }

        /// <summary>
        /// Each access builds a new helper on the stored connection settings; none of them is
        /// cached.
        /// </summary>
        public CommonListViewTypeMaster CommonListViewType { get { return new CommonListViewTypeMaster(strConnectionString); } }
        public CommonUtilityDB commonUtilityDB { get { return new CommonUtilityDB(strConnectionString); } }

        /// <summary>
        /// Reads update and delete rights for the list value type task; OnPostSave needs AllowEdit,
        /// and both delete handlers need AllowDelete.
        /// </summary>
        public void SetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.OrderEntry.ListValueTypeMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.OrderEntry.ListValueTypeMaster, PermissionType.Delete);
        }
        public async Task OnGet(string id)
        {
            try
            {
                // The route id arrives encoded; Encode is used on every redirect back here to
                // build it.
                id = LordeFen.Core.Common.Common.Decode(id);
                ListValueTypeMasterId = Convert.ToInt64(id);
                var data = await CommonListViewType.GetListValueTypeMasterData(this.ListValueTypeMasterId);
                this.ListValueTypeCode = data.Code;
                this.ListValueTypeName = data.Name;
                this.IsObsolete = data.IsObsolete;
                // The child list is fetched by the same id, narrowed to int.
                ListValueMasterList = CommonListViewType.GetListValueMasterList(Convert.ToInt32(this.ListValueTypeMasterId));
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }

        public async Task<IActionResult> OnPostSave([FromBody] object formData)
        {
            if (!AllowEdit)
                return BadRequest("You do not have permission to modify this record");
            try
            {
                // The body is parsed as untyped JSON, so the property names read below (Id, Code,
                // Name, IsObsolete, ListValueMasterList) must match what the client sends.
                dynamic data = JsonConvert.DeserializeObject(formData.ToString());


                // Before a type is made obsolete, it is checked against the list value type table
                // to see whether any other record refers to its row id.
                if (data.IsObsolete == true)
                {
                    CommonUtility commonUtility = new()
                    {
                        TableEnumValue = TableEnum.sOrderEntry_tListValueTypeMaster,
                        IsScreenNameReturn = false,
                        TableRowId = Convert.ToInt32(data.Id),

                    };
                    bool isReferImplicit = await commonUtilityDB.CheckForReferalIntigrity(commonUtility);
                    
                    // A referenced type stays active; the handler redirects back to this page with
                    // the encoded id and hdnNavId and shows the error from TempData.
                    if (isReferImplicit)
                    {
                        this.TempData["ErrorMessage"] = "Reffered Record Cannot be Inactive";
                        return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(data.Id.ToString()), hdnNavId });
                    }
                    
                }


                // Organisation and user come from the session, not from the request body.
                LordeFen.Core.Business.RevenueCycleManagementBE.ListValueTypeMaster dataToSave = new LordeFen.Core.Business.RevenueCycleManagementBE.ListValueTypeMaster()
                {
                    Id = data.Id,
                    Code = data.Code,
                    Name = data.Name,
                    OrgId = SecuritySession.UserProfile.OrgId,
                    IsObsolete = data.IsObsolete,
                    CreatedUserId = SecuritySession.UserProfile.UserId,

                };

                // Only rows with Id below 1 count as new and are appended to the bound list. For
                // example, a client row with Id 0 and Code "A" is added, and one with Id 5 is
                // skipped.
                foreach (var item in data.ListValueMasterList)
                {
                    if (item.Id < 1)
                    {
                        ListValueMasterList.Add(new ListValueMaster()
                        {
                            Code = item.Code,
                            Name = item.Name,
                            OrgId = SecuritySession.UserProfile.OrgId,
                        });
                    }
                }
                Dictionary<string, string> dbResponse = await CommonListViewType.CreateAndUpdateListValueTypeMaster(this.ListValueMasterList, dataToSave);
                // The database answer is a dictionary: Id "1" means success, and the TempData
                // entry carries the message to show in either case.
                if (dbResponse["Id"] == "1")
                {
                    TempData["Message"] = dbResponse["TempData"];
                    return new JsonResult("Success");
                }
                else
                {
                    TempData["ErrorMessage"] = dbResponse["TempData"];
                    return BadRequest(dbResponse["TempData"]);
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                return new JsonResult("Error");
            }
        }

        public async Task<IActionResult> OnPostDelete()
        {
            if (!AllowDelete)
            {
                this.TempData["ErrorMessage"] = "You do not have permission to delete this record";
                // Without permission, nothing is deleted and the handler redirects back to the
                // same record.
                return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(this.ListValueTypeMasterId.ToString()), hdnNavId });
            }
            try
            {
                // An id of 0 or less skips the delete and falls through to the final redirect.
                if (this.ListValueTypeMasterId > 0)
                {
                    int response = 0;
                    response = await CommonListViewType.DeleteListValueTypeMaster(this.ListValueTypeMasterId);
                    // Result codes: 1 deleted, 0 failed, -101 still referenced. Only success
                    // leaves this page and goes to Create.
                    if (response == 1)
                    {
                        this.TempData["Message"] = "Deleted Successsfully";
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.OrderEntry.ListValueTypeMaster, "Create", 0, "");
                        return RedirectToPage("./Create", new { hdnNavId });
                    }
                    else if (response == 0)
                    {
                        this.TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (response == -101)
                    {
                        this.TempData["ErrorMessage"] = "Record referred can not be deleted";
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            // Every outcome other than a successful delete, including an exception, returns to
            // this record with any message set above.
            return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(this.ListValueTypeMasterId.ToString()), hdnNavId });
        }

        public async Task<IActionResult> OnPostDeleteListValueMaster([FromBody] object formData)
        {
            if (!AllowDelete)
                return BadRequest("You do not have permission to delete this record");
            try
            {
                dynamic data = JsonConvert.DeserializeObject(formData.ToString());
                var id = Convert.ToInt64(data.id);
                // With a positive id, the row is deleted and codes 1, 0 and -101 end the handler.
                // Any other code, or an id of 0 or less, falls through and rebuilds the list.
                if (id > 0)
                {
                    int response = await this.CommonListViewType.DeleteListValueMaster(id);
                    if (response == 1)
                    {
                        this.TempData["Message"] = "Deleted Successsfully";
                        return new JsonResult("Success");
                    }
                    else if (response == 0)
                    {
                        return BadRequest("Error on Deletion");
                    }
                    else if (response == -101)
                    {
                        return BadRequest("Record referred can not be deleted");
                    }
                }
                // The rebuild merges the stored rows for the type with the client's unsaved rows
                // (Id below 1), so unsaved input is not lost.
                this.ListValueTypeMasterId = Convert.ToInt64(data.listValueTypeMasteId);
                this.ListValueMasterList = this.CommonListViewType.GetListValueMasterList(Convert.ToInt32(this.ListValueTypeMasterId));
                foreach (var item in data.listValueMaster)
                {
                    if (item.Id < 1)
                    {
                        this.ListValueMasterList.Add(new ListValueMaster()
                        {
                            Code = item.Code,
                            Name = item.Name,
                        });
                    }
                }
                var ListValueTypeData = await this.CommonListViewType.GetListValueTypeMasterData(this.ListValueTypeMasterId);
                this.ListValueTypeCode = ListValueTypeData.Code;
                this.ListValueTypeName = ListValueTypeData.Name;

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            // On the rebuild path, and when an exception was logged, the reply holds the list and
            // the type's code and name; fields that were never set are empty.
            return new JsonResult(new { resultData = ListValueMasterList, lvTypeCode = this.ListValueTypeCode, lvTypeName = this.ListValueTypeName });
        }
    }
}
