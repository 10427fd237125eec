/*
 * Loads one responsible action for editing and saves changes to it. OnGet decodes the action id,
 * fetches the user's unfiltered action list, picks the status drop-down code from the first item's
 * ScreenName and then selects the matching action in memory. OnPostSave stores the bound
 * ResponsibleAction. On success it writes a message to TempData, records an audit entry, may raise
 * an alert and redirects to Index, while a failure keeps the user on this page. Exceptions in both
 * handlers are logged through Serilog and not rethrown.
 */
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Components.AlertBE;

namespace LordeFen.Web.Pages.Pages.Safety.IncidentReportResponsibleActions
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        /// <summary>
        /// Used only to construct the AlertNotification client.
        /// </summary>
        private readonly IOptions<AppSettings> appSettings;

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> StatusList { get; set; }

        public List<ResponsibleAction> ResponsibleActionList { get; set; }
        [BindProperty]
        public ResponsibleAction ResponsibleAction { get; set; }
        public CommonFunction _CommonFunction => new CommonFunction(strConnectionString, configuration);
        public ResponsibleActionDB responsibleActionDB => new ResponsibleActionDB(strConnectionString);
        /// <summary>
        /// Built anew on each access from the connection string, configuration and app settings.
        /// </summary>
        private AlertNotification AlertNotificationClient => new AlertNotification(this.strConnectionString, this.configuration, this.appSettings);
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
        IConfiguration configuration, IOptions<AppSettings> _appSettings) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(SafetyScreenId.Incident.ResponsibleAction, this.strConnectionString);
            GetPermissions();
            this.configuration = configuration;
            this.appSettings = _appSettings;
        }

        public void GetPermissions()
        {
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.ResponsibleAction, PermissionType.Update);
        }

        public async Task OnGet(string id)
        {
            try
            {
                // The incoming id must be decoded before Convert.ToInt32 reads it below. A value
                // that does not parse throws inside the FirstOrDefault predicate and ends in the
                // catch block.
                id = LordeFen.Core.Common.Common.Decode(id);
                int? OrgId = SecuritySession.UserProfile.OrgId;
                int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                long UserSourceId = SecuritySession.UserProfile.UserSourceId;

                // An empty IIR number and status 0 are passed, the same values the Index page
                // sends on its first GET. The requested action is then picked out of this list
                // rather than fetched alone.
                ResponsibleActionList = await responsibleActionDB.GetResponsibleActionsList("", 0, OrgId, StoreLocationId, UserSourceId);

                if (ResponsibleActionList != null && ResponsibleActionList.Count > 0)
                {
                    // Only the first item's ScreenName decides the drop-down. "Observation" loads
                    // code 114, while any other name or an empty list loads 111.
                    if (ResponsibleActionList[0].ScreenName == "Observation")
                    {
                        StatusList = await _CommonFunction.LoadStatusDropDown(114);
                    }
                    else
                        StatusList = await _CommonFunction.LoadStatusDropDown(111);
                }
                else StatusList = await _CommonFunction.LoadStatusDropDown(111);

                // ResponsibleAction is left null when no item has this ActionId. A null list makes
                // FirstOrDefault throw, which the catch logs.
                ResponsibleAction = ResponsibleActionList.FirstOrDefault(x => x.ActionId == Convert.ToInt32(id));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return;
        }

        public async Task<IActionResult> OnPostSave(bool SendEmail)
        {
            try
            {
                int actionId = ResponsibleAction.ActionId;
                int? OrgId = SecuritySession.UserProfile.OrgId;
                long UserId = SecuritySession.UserProfile.UserId;
                long UserSourceId = SecuritySession.UserProfile.UserSourceId;
                int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                // The result is read by key: "Id" is positive on success and "-1" on a reported
                // error, and "TempData" holds the message to show.
                Dictionary<string, string> pairs = await responsibleActionDB.SaveResponsibleAction(ResponsibleAction, OrgId, StoreLocationId, UserId, UserSourceId);

                if (pairs != null)
                {
                    if (Convert.ToInt32(pairs["Id"].ToString()) > 0)
                    {
                        TempData["Message"] = pairs["TempData"].ToString();
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.SafetyScreenId.Incident.ResponsibleAction, "Save", 0, "IIR No-" + ResponsibleAction.IIRNo, (int)EntityType.Safety, (int)ModuleName.Safety, false, false, null);

                        // The alert is sent only for status 563 when the posted SendEmail flag is
                        // true, with the saved Id as its SourceId.
                        if (ResponsibleAction.StatusId == 563 && SendEmail)
                        {
                            SMSPredefine SMSPredefine = new SMSPredefine();
                            SMSPredefine.SourceId = Convert.ToInt64(pairs["Id"].ToString());
                            SMSPredefine.ScriptType = "StoredProcedure";
                            SMSPredefine.UserId = SecuritySession.UserProfile.UserId;
                            SMSPredefine.OrgId = SecuritySession.UserProfile.OrgId;
                            SMSPredefine.SourceEvent = "Custom";
                            await this.AlertNotificationClient.SendAlert((short)AlertIds.SaveOneDropdown, SMSPredefine, SMSPredefine.OrgId, SMSPredefine.UserId);
                        }
                        // Redirecting after a successful save lets TempData carry the message to
                        // the Index page.
                        return RedirectToPage("./Index");
                    }
                    else
                    {
                        // Any other non-positive Id, such as 0, skips this branch and reaches the
                        // final return Page() with no error message set.
                        if (pairs["Id"].ToString() == "-1")
                        {
                            TempData["ErrorMessage"] = pairs["TempData"].ToString();
                            return Page();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return Page();
            }
            // Also reached when the save returns a null dictionary.
            return Page();
        }
    }
}
