/*
 * Lists meeting accounts for the signed-in user's org and store, filtered by account name and by
 * the configured meeting provider. The constructor resolves the connection options, screen title,
 * provider setting, navigation id and create/edit flags. Both GET and POST run OnSearchClick. That
 * method builds a filter MeetingAccount, calls GetMeetingAccountList, and projects each row into
 * GetSelectList for the view, turning provider ids back into names. Only POST catches exceptions;
 * it logs them and shows a message.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.FrontOffice.AppointmentScheduling.MeetingAccountMaster
{
    public class IndexModel : MasterPageModel
    {
        #region Variables
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion
        public AppointmentSchedulingDB DBObject
        {
            get
            {
                return new AppointmentSchedulingDB(strConnectionString);
            }
        }
        public string ScreenName { get; set; }

        #region AllowEdit/AllowView/AllowSubmit/AllowApprove/AllowAmmend/AllowAddendum/AllowCancel/AllowDelete/AllowReview/AllowAllocation
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        public string MeetingProvider { get; set; }
        #endregion

        //header details
        [BindProperty]
        public int? hdnNavId { get; private set; }

        #region FormControls

        [BindProperty]
        public string AccountName { get; set; }
        [BindProperty]
        public int CityId { get; set; }
        [BindProperty]
        public List<GetSelectList> AreaList { get; set; } // Main List

        #endregion

        #region Constructor
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Connection options come from configuration, while the injected options go only to
            // the base class.
            strConnectionString = getconnectionstring(configuration);
            this.ScreenName = SetScreenTitle(BaseFrameworkBE.FrontOfficeScreenId.AppointmentScheduling.MeetingAccountMaster, strConnectionString);
            MeetingProvider = ConfigurationHelper.GetUserConfigurationValue("Appointment.MeetingProvider");
            this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
        #endregion

        /// <summary>
        /// Only the create and edit permissions are looked up here, so AllowDelete keeps its
        /// default.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Appointment.MeetingAccountMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Appointment.MeetingAccountMaster, PermissionType.Update);

        }
        /// <summary>
        /// Unlike OnPost, this has no try/catch, so a failing search propagates out of the GET
        /// request.
        /// </summary>
        public async Task OnGet()
        {
            await OnSearchClick();
        }

        #region Events
        /// <summary>
        /// The search re-runs with the posted AccountName as the name filter.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await OnSearchClick();

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["Message"] = "Error on loading data";
            }
            return Page();

        }

        private async Task OnSearchClick()
        {
            // A missing search box value is replaced by an empty string before it goes into the
            // filter.
            if (AccountName == null)
            { AccountName = ""; }

            List<MeetingAccount> lstArea;

            MeetingAccount obj = new MeetingAccount();
            obj.AccountName = AccountName;
            obj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            obj.OrgId = SecuritySession.UserProfile.OrgId;
            // Uses the same name-to-id mapping as saving, so the list is limited to the configured
            // provider. An unmatched name leaves the id unset.
            if (MeetingProvider == "Zoom")
            {
                obj.MeetingProviderId = 30;
            }
            else if (MeetingProvider == "Meet")
            {
                obj.MeetingProviderId = 31;
            }
            else if (MeetingProvider == "Teams")
            {
                obj.MeetingProviderId = 32;
            }


            lstArea = await DBObject.GetMeetingAccountList(obj);
            // Each returned account becomes one display row, with its provider id translated back
            // to a name by getMeetingProvider.
            AreaList = lstArea.Select(m => new GetSelectList
            {
                Id = m.Id,
                AccountName = m.AccountName,
                EmailId = m.AccountEmailId,
                Employee = m.EmployeeName,
                MeetingProvider = getMeetingProvider(m.MeetingProviderId)
            }).ToList();
        }

        /// <summary>
        /// Row shape bound to the list view.
        /// </summary>
        public class GetSelectList
        {
            public string AccountName { get; set; }

            public string Employee { get; set; }
            public int Id { get; set; }

            public string EmailId { get; set; }
            public int MeetingProviderId { get; set; }
            public string MeetingProvider { get; set; }
        }
        /// <summary>
        /// Inverse of the name-to-id mapping used when saving and searching. Any id other than 30,
        /// 31 or 32 yields null.
        /// </summary>
        private string getMeetingProvider(int MeetProviderid)
        {
            if (MeetProviderid == 30)
                return "Zoom";
            if (MeetProviderid == 31)
                return "Meet";
            if (MeetProviderid == 32)
                return "Teams";
            return null;
        }
        #endregion



    }
}
