/*
 * Backs a page that edits and deletes one record of the Alert other-group master through JSON
 * posts from the browser. The constructor resolves the connection options, the screen title and
 * the current user's update and delete permissions before any handler runs, so each post handler
 * can check AllowEdit or AllowDelete first. OnGet only turns the encoded id in the query string
 * into OtherGroupId, and the record itself is loaded afterwards by OnPostAssignValuesToControl.
 * Save and delete go through OtherGroupMasterDB, whose numeric result chooses the TempData message
 * and whether an audit entry is written.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Component.AlertDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace LordeFen.Web.Pages.Pages.Components.Alert.OtherGroup
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Holds the options built from configuration in the constructor, not the injected instance
        /// passed to the base class; _Common reads this one.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        #region Fields
        [BindProperty]
        public int OtherGroupId { get; set; }
        [BindProperty]
        [Required]
        public string Code { get; set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        public string IsSave { get; set; }
        [BindProperty]
        public string IsObsolete { get; set; }
        [BindProperty]
        public int RowCount { get; set; }
        [BindProperty]
        public List<Core.Components.AlertBE.OtherGroup> OtherGroupList { get; set; }
        #endregion
        /// <summary>
        /// Builds a new data-access object on every read, each time over the same connection
        /// options.
        /// </summary>
        public OtherGroupMasterDB _Common
        {
            get { return new OtherGroupMasterDB(strConnectionString); }
        }
        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before SetScreenTitle and before any use of _Common, because both read this
            // field.
            this.strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.ComponentsScreenId.Alert.OtherGroup, this.strConnectionString);
            // Permissions are fixed once per page-model instance, at construction, and the save
            // and delete handlers test them before touching data.
            GetPermission();
        }
        private void GetPermission()
        {
            AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.OtherGroup, PermissionType.Update);
            AllowDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.OtherGroup, PermissionType.Delete);
        }
        public IActionResult OnGet(string othergroup_Id)
        {
            // Any failure in decoding or in the integer conversion, such as a missing or
            // non-numeric id, sends the user back to the index with a not-found message instead of
            // rendering the page.
            try
            {
                othergroup_Id = LordeFen.Core.Common.Common.Decode(othergroup_Id);
                OtherGroupId = System.Convert.ToInt32(othergroup_Id);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index");
            }
            return Page();
        }

        /// <summary>
        /// Reads othergroup_id from the posted JSON, fetches the matching rows and returns them to
        /// the client, copying field values into the bound properties along the way.
        /// </summary>
        public async Task<JsonResult> OnPostAssignValuesToControl([FromBody] Object DataList)
        {
            dynamic dynObj = JsonConvert.DeserializeObject(DataList.ToString());
            List<LordeFen.Core.Components.AlertBE.OtherGroup> item;
            LordeFen.Core.Components.AlertBE.OtherGroup othergroupentities = new Core.Components.AlertBE.OtherGroup();
            LordeFen.Core.Components.AlertBE.OtherGroup othergroupentitiesDetail = new Core.Components.AlertBE.OtherGroup();

            othergroupentities.OtherGroupId = Convert.ToInt32(dynObj.othergroup_id);
            OtherGroupId = Convert.ToInt32(dynObj.othergroup_id);

            var result = await _Common.GetOtherGroupMasterList(othergroupentities);
            item = result;
            // When several rows come back, each pass overwrites Code, Title and IsObsolete, so the
            // last row's values are the ones kept; an empty list leaves them unchanged.
            foreach (LordeFen.Core.Components.AlertBE.OtherGroup entitlement in item)
            {
                othergroupentitiesDetail.Code = entitlement.Code;
                othergroupentitiesDetail.Title = entitlement.Title;
                othergroupentitiesDetail.OrgId = entitlement.OrgId;
                Code = entitlement.Code;
                Title = entitlement.Title;
                IsObsolete = entitlement.IsObsolete.ToString();
            }
            // The list is serialized here and the resulting string is serialized again by
            // JsonResult, so the client receives a JSON-encoded string that it must parse a second
            // time.
            return new JsonResult(JsonConvert.SerializeObject(item));
        }


        public async Task<JsonResult> OnPostSaveOrUpdate([FromBody] Object DataList)
        {
            long Result = 0;
            // Without update permission the handler returns 0 and writes nothing.
            if (!AllowEdit)
            {
                return new JsonResult(Result);
            }
            try
            {
                dynamic dynObj = JsonConvert.DeserializeObject(DataList.ToString());
                LordeFen.Core.Components.AlertBE.OtherGroup othergroupentities = new LordeFen.Core.Components.AlertBE.OtherGroup();

                // This handler reads OtherGroup_Id, while the load and delete handlers read
                // othergroup_id.
                othergroupentities.Id = Convert.ToInt32(dynObj.OtherGroup_Id);
                othergroupentities.Code = Convert.ToString(dynObj.Code);
                othergroupentities.Title = Convert.ToString(dynObj.Title);
                // Organisation and user come from the session, not from the posted data.
                othergroupentities.OrgId = SecuritySession.UserProfile.OrgId;
                othergroupentities.CreatedUserId = SecuritySession.UserProfile.UserId;
                othergroupentities.IsObsolete = Convert.ToBoolean(dynObj.IsObsolete);

                #region Validation
                // The posted XMLString is wrapped in an otherwise empty entity and appended to
                // OtherGroupList, which is passed to the save call together with the main entity.
                LordeFen.Core.Components.AlertBE.OtherGroup entity = new Core.Components.AlertBE.OtherGroup();
                entity.XMLString = Convert.ToString(dynObj.XMLString);
                OtherGroupList.Add(entity);
                #endregion

                Result = await _Common.CreateOtherGroupMaster(othergroupentities, OtherGroupList);

                // Negative results are codes from the save call: -101 means duplicate record, -102
                // code taken and -103 name taken, while zero or any other negative value sets no
                // message. For example, a result of -102 returns -102 to the client and stores the
                // code-exists message.
                if (Result == -101)
                {
                    TempData["ErrorMessage"] = "Duplicate Record";
                }
                else if (Result == -102)
                {
                    TempData["ErrorMessage"] = "Code Already Exsists";
                }
                else if (Result == -103)
                {
                    TempData["ErrorMessage"] = "Name Already Exsists";
                }
                else if (Result > 0)
                {
                    TempData["Message"] = "Updated Successfully";
                    // The audit entry is written only after a positive result, and its description
                    // joins the posted id, code and title, for example Id-5 Code-A1 Title-North.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Alert.OtherGroup, "Update", System.Convert.ToInt32(dynObj.OtherGroup_Id), "Id-" + Convert.ToString(dynObj.OtherGroup_Id) + " Code-" + Convert.ToString(dynObj.Code) + " Title-" + Convert.ToString(dynObj.Title));
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the client gets whatever Result held at
                // that point, which is 0 if the save call never returned.
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }
        public async Task<JsonResult> OnPostDelete([FromBody] Object DataList)
        {
            int Result = 0;
            // Without delete permission the handler returns 0, the same value as a failed
            // deletion.
            if (!AllowDelete)
            {
                return new JsonResult(Result);
            }
            try
            {
                dynamic dynObj = JsonConvert.DeserializeObject(DataList.ToString());
                LordeFen.Core.Components.AlertBE.OtherGroup othergroupentities = new LordeFen.Core.Components.AlertBE.OtherGroup();

                othergroupentities.Id = Convert.ToInt32(dynObj.othergroup_id);
                Result = await _Common.DeleteOtherGroupMaster(othergroupentities);
                // A positive result means the record was deleted, 0 means the deletion failed and
                // -101 means the record is still referred to; any other value sets no message.
                if (Result > 0)
                {
                    TempData["Message"] = "Deleted Successfully";
                    // The audit entry records the page's OtherGroupId property as the affected id.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Alert.OtherGroup, "Delete", System.Convert.ToInt32(OtherGroupId), "Id-" + OtherGroupId, 3, 2023, false, false);
                }
                else if (Result == 0)
                {
                    TempData["ErrorMessage"] = "Error On Deletion";
                }
                else if (Result == -101)
                {
                    TempData["ErrorMessage"] = "Record Referred cannot be Deleted";
                }
            }
            catch (Exception ex)
            {
                // As in the save handler, the error is only logged, and the client receives the
                // last value of Result.
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }
    }
}
