/*
 * Lists custom templates for the current organisation. The GET and POST handlers both run the same
 * search. It builds a filter from the session's organisation and the bound Id, Title and
 * MailSubject values, and stores the data layer's result in customTemplateMasters. AllowCreate and
 * ScreenName are resolved in the constructor before either handler runs.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Component.AlertDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using CustomTemplateMasterBE = LordeFen.Core.Components.AlertBE.CustomTemplateMaster;

namespace LordeFen.Web.Pages.Pages.Components.Alert.CustomTemplateMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;

        #region Properties 
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int CustomTemplateMasterId { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public string MailSubject { get; set; }
        [BindProperty]
        public string MailTemplate { get; set; }
        [BindProperty]
        public string SMSTemplate { get; set; }
        /// <summary>
        /// Marked [BindProperty], so on a POST the list can also be bound from posted form fields
        /// before the search replaces it.
        /// </summary>
        [BindProperty]
        public List<CustomTemplateMasterBE> customTemplateMasters { get; set; }
        #endregion

        #region Constructor
        public IndexModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            #region ScreenTitle
            ScreenName = SetScreenTitle((int)ComponentsScreenId.Alert.CustomTemplateMaster, strConnectionString);
            #endregion
            #region TaskPermission
            GetPermission();
            #endregion
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Alert.CustomTemplateMaster, PermissionType.Create);
        }
        #endregion
        #region database object
        /// <summary>
        /// Built new on each access; no data-access object is shared between calls.
        /// </summary>
        private CustomTemplateMasterDB customTemplateMasterDb
        {
            get
            {
                return new CustomTemplateMasterDB(strConnectionString);
            }
        }
        #endregion

        #region OnGet
        /// <summary>
        /// Bound properties without SupportsGet are not filled on GET, so the first load searches
        /// with Id 0 and a null Title and MailSubject.
        /// </summary>
        public async Task OnGet()
        {
            await OnSearchClick();
        }
        #endregion

        #region OnPost
        /// <summary>
        /// A posted search form fills the bound filter properties before the same search runs.
        /// </summary>
        public async Task OnPost()
        {
            await OnSearchClick();
        }
        #endregion

        #region OnSearchClick
        private async Task OnSearchClick()
        {
            try
            {
                List<CustomTemplateMasterBE> customTemplateMasterlist = new List<CustomTemplateMasterBE>();
                CustomTemplateMasterBE customTemplateMasterBE = new CustomTemplateMasterBE();
                customTemplateMasterBE.OrgId = SecuritySession.UserProfile.OrgId;
                // Only organisation, Id, Title and MailSubject go into the filter; the bound
                // MailTemplate and SMSTemplate values are not passed.
                customTemplateMasterBE.Id = CustomTemplateMasterId;
                customTemplateMasterBE.Title = Title;
                customTemplateMasterBE.MailSubject = MailSubject;
                customTemplateMasters = await customTemplateMasterDb.GetCustomTemplateList(customTemplateMasterBE);
            }
            catch (Exception ex)
            {
                // A failed search is only logged, leaving customTemplateMasters at whatever value
                // it had before the call.
                Log.Error(ex, ex.Message);
            }
        }
        #endregion
    }
}
