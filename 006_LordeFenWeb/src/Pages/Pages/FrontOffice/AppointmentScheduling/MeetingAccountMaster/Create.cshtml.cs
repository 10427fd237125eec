/*
 * Lets a user add a meeting account and save it through the appointment data layer.
 * CommonMeetingAccount makes the save call, writes an audit entry when the save succeeds, and
 * turns the numeric result into a two-entry dictionary: "Id" is "1" for success or "2" for
 * failure, and "Tempvalue" holds the message. CreateModel's constructor resolves the connection
 * options, screen title, navigation id, permission flags and configured meeting provider. OnPost
 * checks the create permission and calls CreateMeetingAccount. That method fills a MeetingAccount
 * from the bound form fields and the session, sends it through CommonMeetingAccount, and reduces
 * the dictionary to TempData plus a 1 or 0 that decides between redirecting and re-rendering.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Core.Business.FrontOfficeBE;

namespace LordeFen.Web.Pages.Pages.FrontOffice.AppointmentScheduling.MeetingAccountMaster
{
    public class CommonMeetingAccount
    {
        #region Variables
        /// <summary>
        /// Connection options handed to every data object this class creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion


        #region Constructor
        public CommonMeetingAccount(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;

        }

        #endregion
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Each read constructs a fresh AppointmentSchedulingDB, so no connection or state carries
        /// over between calls.
        /// </summary>
        public AppointmentSchedulingDB DBObject
        {
            get
            {
                return new AppointmentSchedulingDB(strConnectionString);
            }
        }

        /// <summary>
        /// Both branches save through CreateMeeting, and a result above zero counts as success. Id
        /// only selects the audit action and the wording. For example, Id 5 with result 3 gives
        /// {"Id":"1","Tempvalue":"Successfully Updated "}, while Id 0 with result -202 gives
        /// {"Id":"2","Tempvalue":"AccountName Already Exists "}.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdateAccount(MeetingAccount MasterData)
        {

            long result = 0;
            // An Id above zero marks an existing record, so the update wording and the "Update"
            // audit action are used.
            if (MasterData.Id > 0)
            {
                result = await DBObject.CreateMeeting(MasterData);
                if (result > 0)
                {
                    // The audit entry is written only after a positive result, using the org, user
                    // and session ids from the current session and the account name as the record
                    // text.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)FrontOfficeScreenId.AppointmentScheduling.MeetingAccountMaster, "Update", 0, MasterData.AccountName);

                    return new Dictionary<string, string>
                    {
                        {"Id",  "1"},//Success
                            {"Tempvalue", "Successfully Updated " },
                    };
                }
            }
            else
            {
                result = await DBObject.CreateMeeting(MasterData);

                if (result > 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)FrontOfficeScreenId.AppointmentScheduling.MeetingAccountMaster, "Create", 0, MasterData.AccountName);


                    return new Dictionary<string, string>
                    {
                        {"Id",  "1"},//Success
                        {"Tempvalue", "Successfully Created " },
                    };
                }
            }

            // This check sits after both branches, so the duplicate-name message applies to
            // creates and updates alike.
            if (result == -202)
                return new Dictionary<string, string>
                {
                    {"Id","2"},
                    {"Tempvalue", "AccountName Already Exists " },

                };

            // Any other non-positive result falls back to a generic error, worded by whether Id
            // marks an update.
            if (MasterData.Id > 0)
                return new Dictionary<string, string>
                {
                    {"Id","2"},
                    {"Tempvalue", "Error in Updation" },

                };
            return new Dictionary<string, string>
                {
                    {"Id","2"},
                    {"Tempvalue", "Error in Creation" },

                };
        }

    }
    public class CreateModel : MasterPageModel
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
        #region Constructor
        /// <summary>
        /// Runs once per request. The base class receives the injected options, but this page's own
        /// connection options come from getconnectionstring(configuration).
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {

            strConnectionString = getconnectionstring(configuration);
            this.ScreenName = SetScreenTitle(BaseFrameworkBE.FrontOfficeScreenId.AppointmentScheduling.MeetingAccountMaster, strConnectionString);
            // The navigation id from the query string is carried into the redirect after a
            // successful save.
            this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            // The Allow flags are filled here so OnPost can check them before doing any work.
            GetPermission();
            // The configured provider name is read per user; CreateMeetingAccount turns it into a
            // numeric provider id.
            MeetingProvider = ConfigurationHelper.GetUserConfigurationValue("Appointment.MeetingProvider");

        }
        /// <summary>
        /// Builds a new CommonMeetingAccount on each read, sharing this page's connection options.
        /// </summary>
        public CommonMeetingAccount _AreaMasterCommon
        {
            get
            {
                return new CommonMeetingAccount(strConnectionString);
            }
        }
        #endregion

        // Header Details

        [BindProperty]
        public int? hdnNavId { get; private set; }
        public string ScreenName { get; set; }

        #region AllowEdit/AllowView/AllowSubmit/AllowApprove/AllowAmmend/AllowAddendum/AllowCancel/AllowDelete/AllowReview/AllowAllocation
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        #endregion


        #region FormControls
        [BindProperty]
        public string AccountName { get; set; }

        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public long EmployeeId { get; set; }

        [BindProperty]
        public string empcode { get; set; }
        [BindProperty]
        public string EmployeeName { get; set; }

        [BindProperty]
        public string AccountEmailId { get; set; }
        [BindProperty]
        public string AccountPassword { get; set; }
        [BindProperty]
        public string sdkkey { get; set; }
        [BindProperty]
        public string Webkey { get; set; }
        [BindProperty]
        public string SDKSecret { get; set; }
        [BindProperty]
        public string WebApiSecret { get; set; }
        [BindProperty]
        public string JWTToken { get; set; }
        public string MeetingProvider { get; set; }

        #endregion

        /// <summary>
        /// All three flags are checked against the same meeting-account-master task, differing only
        /// in permission type.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Appointment.MeetingAccountMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Appointment.MeetingAccountMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Appointment.MeetingAccountMaster, PermissionType.Delete);

        }
        public void OnGet()
        {

        }

        #region Events
        public async Task<ActionResult> OnPost()
        {
            // Without create permission the form is shown again with an error, and nothing is
            // saved.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to perform this action";
                return Page();
            }
            try
            {
                // Redirects only when the save reports 1, so a browser refresh does not resend the
                // form. TempData carries the success message across the redirect.
                if (await CreateMeetingAccount() == 1)
                {
                    return RedirectToPage("Create", new { hdnNavId = this.hdnNavId });
                }


            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();

        }
        /// <summary>
        /// Returns 1 on success and 0 otherwise, leaving the message for the page in
        /// TempData["Message"] or TempData["ErrorMessage"].
        /// </summary>
        public async Task<int> CreateMeetingAccount()
        {
            try
            {
                // Id is not copied from the form here, unlike on the update page.
                MeetingAccount MasterData = new MeetingAccount();

                MasterData.AccountEmailId = AccountEmailId;
                MasterData.AccountName = AccountName;
                MasterData.AccountPassword = AccountPassword;
                // The provider name is matched against three fixed names, giving ids 30, 31 and
                // 32. Any other name leaves MeetingProviderId as the new object set it.
                if (MeetingProvider == "Zoom")
                {
                    MasterData.MeetingProviderId = 30;
                }
                else if (MeetingProvider == "Meet")
                {
                    MasterData.MeetingProviderId = 31;
                }
                else if (MeetingProvider == "Teams")
                {
                    MasterData.MeetingProviderId = 32;
                }
                MasterData.EmployeeId = EmployeeId;
                MasterData.APIKey = sdkkey;
                MasterData.APISecret = SDKSecret;
                MasterData.WebAPIKey = Webkey;
                MasterData.WebAPISecret = WebApiSecret;
                // Org and store come from the signed-in session, not from the posted form.
                MasterData.OrgId = SecuritySession.UserProfile.OrgId;
                MasterData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                MasterData.JWTToken = JWTToken;
                IDictionary<string, string> lstDic = null;


                lstDic = await _AreaMasterCommon.CreateOrUpdateAccount(MasterData);

                if (lstDic != null)
                {
                    // "1" puts the text into the success message slot, and "2" puts it into the
                    // error slot.
                    if (lstDic["Id"].ToString() == "1")
                    {
                        TempData["Message"] = lstDic["Tempvalue"].ToString();
                        return 1;
                    }
                    else if (lstDic["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = lstDic["Tempvalue"].ToString();
                        return 0;
                    }
                }

            }
            catch (Exception e)
            {
                // An exception is logged and reported as 0. No TempData message is set on this
                // path, so the page re-renders without one.
                Log.Error(e, e.Message);
                return 0;
            }
            // Reached when the dictionary is null or its "Id" is neither "1" nor "2".
            return 0;
        }

        #endregion

    }
}
