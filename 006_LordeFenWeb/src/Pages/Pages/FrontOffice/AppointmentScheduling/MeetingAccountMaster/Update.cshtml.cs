/*
 * Loads one meeting account into an edit form, saves changes to it and deletes it.
 * GetAccountDetails queries the account list by Id plus the session's org and store, and copies
 * the first row into the bound fields. OnPost checks the edit permission; CreateMeetingAccount
 * then sends a MeetingAccount carrying the bound Id through the CommonMeetingAccount class
 * declared with the create page, where a positive Id selects the update wording and the "Update"
 * audit action. OnPostDelete checks the delete permission, calls DeleteMeetingAccount, interprets
 * result codes 1, 0 and -101, and redirects.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Core.Business.FrontOfficeBE;

namespace LordeFen.Web.Pages.Pages.FrontOffice.AppointmentScheduling.MeetingAccountMaster
{
    public class UpdateModel : MasterPageModel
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
        /// Connection options come from configuration rather than the injected options, which go
        /// only to the base class. The permission flags and provider name are set before any
        /// handler runs.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {

            strConnectionString = getconnectionstring(configuration);
            this.ScreenName = SetScreenTitle(BaseFrameworkBE.FrontOfficeScreenId.AppointmentScheduling.MeetingAccountMaster, strConnectionString);
            this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
            MeetingProvider = ConfigurationHelper.GetUserConfigurationValue("Appointment.MeetingProvider");

        }
        #endregion
        /// <summary>
        /// Reuses the save and audit logic defined next to the create page, so both pages report
        /// results in the same dictionary form.
        /// </summary>
        public CommonMeetingAccount _AreaMasterCommon
        {
            get
            {
                return new CommonMeetingAccount(strConnectionString);
            }
        }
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

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Appointment.MeetingAccountMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Appointment.MeetingAccountMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((long)TaskId.Appointment.MeetingAccountMaster, PermissionType.Delete);

        }
        /// <summary>
        /// A request without an Id converts to 0 here, so the lookup runs with Id 0.
        /// </summary>
        public async Task OnGet(int? Id)
        {
            await GetAccountDetails(Convert.ToInt32(Id));
        }
        /// <summary>
        /// Fills the form fields from the first matching account. When nothing matches, the fields
        /// keep their defaults and only Id is set.
        /// </summary>
        public async Task GetAccountDetails(int _id)
        {
            // On GET, [BindProperty] values without SupportsGet are not bound, so AccountName is
            // null here and becomes an empty string in the filter.
            if (AccountName == null)
                AccountName = "";
            this.Id = _id;
            MeetingAccount MasterData = new MeetingAccount();
            MasterData.AccountName = AccountName;
            MasterData.Id = _id;
            MasterData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            MasterData.OrgId = SecuritySession.UserProfile.OrgId;

            List<MeetingAccount> lstUpdRec;
            lstUpdRec = await DBObject.GetMeetingAccountList(MasterData);
            // Only the first row is used, even if the query returns more than one.
            if (lstUpdRec != null && lstUpdRec.Count > 0 && lstUpdRec[0] != null)
            {
                AccountEmailId = lstUpdRec[0].AccountEmailId;
                AccountName = lstUpdRec[0].AccountName;
                AccountPassword = lstUpdRec[0].AccountPassword;
                EmployeeId = lstUpdRec[0].EmployeeId;
                sdkkey = lstUpdRec[0].APIKey;
                SDKSecret = lstUpdRec[0].APISecret;
                Webkey = lstUpdRec[0].WebAPIKey;
                WebApiSecret = lstUpdRec[0].WebAPISecret;
                JWTToken = lstUpdRec[0].JWTToken;
                EmployeeName = lstUpdRec[0].EmployeeName;
                empcode = lstUpdRec[0].EmployeeCode;
            }

        }
        #region Events
        public async Task<ActionResult> OnPost()
        {
            // Saving requires the update permission; the create permission is not checked here.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to perform this action";
                return Page();
            }
            try
            {

                if (await CreateMeetingAccount() == 1)
                {
                    // After a successful update the user is sent to the Create page with the same
                    // navigation id, and TempData carries the message there.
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
        public async Task<int> CreateMeetingAccount()
        {
            try
            {


                MeetingAccount MasterData = new MeetingAccount();
                // Id comes from the bound hidden field; a value above zero makes
                // CreateOrUpdateAccount use the update wording and audit action.
                MasterData.Id = Id;
                MasterData.AccountEmailId = AccountEmailId;
                MasterData.AccountName = AccountName;
                MasterData.AccountPassword = AccountPassword;
                // Same provider-name-to-id mapping as the create page; an unmatched name leaves
                // MeetingProviderId unset.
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
                // Org and store come from the session, not from the posted form.
                MasterData.OrgId = SecuritySession.UserProfile.OrgId;
                MasterData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                MasterData.JWTToken = JWTToken; 
                IDictionary<string, string> lstDic = null;

                lstDic = await _AreaMasterCommon.CreateOrUpdateAccount(MasterData);

                if (lstDic != null)
                {
                    // "1" moves the success text to TempData["Message"] and returns 1, so OnPost
                    // redirects; "2" moves the error text to TempData["ErrorMessage"] and returns
                    // 0.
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
                // An exception is logged and returned as 0 without a TempData message, so OnPost
                // re-renders the form.
                Log.Error(e, e.Message);
                return 0;
            }
            return 0;
        }
        /// <summary>
        /// Name is used only as the record text in the audit entry; Id selects the account to
        /// delete.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Name, int Id)
        {
            try
            {
                long result = 0;

                // Without delete permission, the user is sent back to the same account's Update
                // page with an error.
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "Permission denied";
                    return RedirectToPage("./Update", "", new { Id = Id, hdnNavId = this.hdnNavId });
                }

                result = await DBObject.DeleteMeetingAccount(Id);

                // A result of -101 gives the "referred record" message, 0 gives a generic error,
                // and 1 is success. Any other value sets no message and falls through to the
                // Update redirect.
                if (result != -101)
                {
                    if (result == 0)
                    {
                        TempData["ErrorMessage"] = "Error on loading data";

                    }
                    else if (result == 1)
                    {
                        // The audit entry is written only after a confirmed delete, before
                        // redirecting to the Create page.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)FrontOfficeScreenId.AppointmentScheduling.MeetingAccountMaster, "Delete", 0, Name);
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Referred record cannot be Deleted";
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Every path that does not succeed returns to the same account's Update page, where
            // TempData shows the message.
            return RedirectToPage("./Update", "", new { Id = Id, hdnNavId = this.hdnNavId });
        }
        #endregion
    }
}
