/*
 * Lists responsible actions for the signed-in user's organisation, store location and user source,
 * filtered by an IIR number and a status. A GET runs the query with no filter values and prepares
 * an empty ResponsibleAction. A POST reruns the same query with the posted IIRNo and StatusId.
 * Both rebuild the status drop-down from code 111.
 */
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
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Safety.IncidentReportResponsibleActions
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Holds the value returned by getconnectionstring(configuration), not the injected
        /// options, and every data helper below is built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        [BindProperty]
        public string IIRNo { get; set; }
        [BindProperty]
        public int StatusId { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> StatusList { get; set; }
        public List<ResponsibleAction> ResponsibleActionList { get; set; }
        [BindProperty]
        public ResponsibleAction ResponsibleAction { get; set; }
        /// <summary>
        /// Both helpers are expression-bodied properties, so each access builds a new instance from
        /// the stored connection string and configuration.
        /// </summary>
        public CommonFunction _CommonFunction => new CommonFunction(strConnectionString, configuration);
        public ResponsibleActionDB responsibleActionDB => new ResponsibleActionDB(strConnectionString);

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The connection string must be set first because SetScreenTitle takes it as an
            // argument.
            this.strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(SafetyScreenId.Incident.ResponsibleAction, this.strConnectionString);
            GetPermissions();
            this.configuration = configuration;

        }

        public void GetPermissions()
        {
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.ResponsibleAction, PermissionType.Update);
        }

        public async Task OnGet()
        {
            // BindProperty does not bind on GET unless SupportsGet is set, so IIRNo is normally
            // null here and StatusId 0. A null IIRNo is turned into an empty string before the
            // query.
            IIRNo = IIRNo == null ? string.Empty : IIRNo;
            int? OrgId = SecuritySession.UserProfile.OrgId;
            long UserSourceId = SecuritySession.UserProfile.UserSourceId;
            int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            ResponsibleActionList = await responsibleActionDB.GetResponsibleActionsList(IIRNo, StatusId, OrgId, StoreLocationId, UserSourceId);
            ResponsibleAction = new ResponsibleAction();

            StatusList = await _CommonFunction.LoadStatusDropDown(111);
        }

        public async Task OnPost()
        {
            // On POST, IIRNo and StatusId come from the submitted form, so this reruns the GET
            // query with the user's filter. ResponsibleAction keeps its posted value instead of
            // being reset.
            IIRNo = IIRNo == null ? string.Empty : IIRNo;
            int? OrgId = SecuritySession.UserProfile.OrgId;
            long UserSourceId = SecuritySession.UserProfile.UserSourceId;
            int? StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            ResponsibleActionList = await responsibleActionDB.GetResponsibleActionsList(IIRNo, StatusId, OrgId, StoreLocationId, UserSourceId);

            StatusList = await _CommonFunction.LoadStatusDropDown(111);
        }
    }
}
