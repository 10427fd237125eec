/*
 * Saves a new alert "other group" record from a JSON POST and reports the outcome as a JSON
 * number. The constructor resolves the connection string, the screen title and the create
 * permission, in that order. The save handler refuses early without that permission. Otherwise it
 * parses the request body dynamically and fills the shared `othergroupEntities` and `otherGroups`
 * fields. It passes both to `OtherGroupMasterDB` and writes an audit entry only when the returned
 * id is positive.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Serilog;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Infrastructure;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Component.AlertDA;

namespace LordeFen.Web.Pages.Pages.Components.Alert.OtherGroup
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Holds the options built from configuration in the constructor, not the injected options
        /// passed to the base class.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        
        public CreateModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Must run first, because `SetScreenTitle` and every use of `_Common` read this field.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(ComponentsScreenId.Alert.OtherGroup, strConnectionString);
            GetPermission();
        }

        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }

        public bool AllowCreate { get; set; }

        [BindProperty, Required]
        public string Code { get; set; }

        [BindProperty, Required]
        public string Title { get; set; }

        [BindProperty]
        public string IsSave { get; set; }

        [BindProperty]
        public int RowCount { get; set; }

        [BindProperty]
        public List<Core.Components.AlertBE.OtherGroup> OtherGroupList { get; set; }

        /// <summary>
        /// Each access builds a new data-access object over the current connection string.
        /// </summary>
        public OtherGroupMasterDB _Common => new LordeFen.Infrastructure.Component.AlertDA.OtherGroupMasterDB(strConnectionString);

        private void GetPermission()
        {
            // Only `AllowCreate` is assigned here, and the save handler is gated on it.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Alert.OtherGroup, PermissionType.Save);
        }

        public void OnGet()
        {
        }

        /// <summary>
        /// Returns the id from `CreateOtherGroupMaster`, or 0 when permission is missing, the save
        /// is rejected, or an exception occurs before the save returns.
        /// </summary>
        public async Task<JsonResult> OnPostSaveOrUpdate([FromBody] object DataList)
        {
            long Result = 0;
            // Without Save permission, the handler writes nothing and the client gets 0.
            if (!AllowCreate)
            {
                return new JsonResult(Result);
            }
            try
            {
                // The body is bound as a plain object, turned back into JSON text, and parsed
                // again so its fields can be read by name.
                dynamic dynObj = JsonConvert.DeserializeObject(DataList.ToString());

                othergroupEntities.Code = Convert.ToString(dynObj.Code);
                othergroupEntities.Title = Convert.ToString(dynObj.Title);
                // Organisation and creating user come from the session, never from the request
                // body.
                othergroupEntities.OrgId = SecuritySession.UserProfile.OrgId;
                othergroupEntities.CreatedUserId = SecuritySession.UserProfile.UserId;
                othergroupEntities.IsObsolete = false;

                // Copied to the bound properties so the audit text below can quote them.
                Code = Convert.ToString(dynObj.Code);
                Title = Convert.ToString(dynObj.Title);

                LordeFen.Core.Components.AlertBE.OtherGroup otherGroup = new LordeFen.Core.Components.AlertBE.OtherGroup();
                // The XML string is passed through unchanged as the only entry in the list sent
                // with the header entity.
                otherGroup.XMLString = Convert.ToString(dynObj.XMLString);

                otherGroups.Add(otherGroup);

                Result = await _Common.CreateOtherGroupMaster(othergroupEntities, otherGroups);
                if (Result > 0)
                {
                    TempData["Message"] = "Created Successfully";

                    // Runs only after a positive id, so failed saves leave no audit entry.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ComponentsScreenId.Alert.OtherGroup, "Create", 0, "Code-" + Code + " Title-" + Title, 3, 2023);

                }
            }
            catch (Exception ex)
            {
                // If the audit call throws after a successful save, `Result` keeps the positive id
                // and is still returned.
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }

        /// <summary>
        /// Instance fields, so each page-model instance starts with an empty list that the handler
        /// fills with one entry.
        /// </summary>
        public List<Core.Components.AlertBE.OtherGroup> otherGroups = new List<Core.Components.AlertBE.OtherGroup>();
        public LordeFen.Core.Components.AlertBE.OtherGroup othergroupEntities = new Core.Components.AlertBE.OtherGroup();
    }
}
