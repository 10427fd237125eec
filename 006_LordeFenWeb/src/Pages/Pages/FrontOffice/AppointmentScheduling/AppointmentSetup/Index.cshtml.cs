/*
 * Lists the appointment sub-type settings for the signed-in user's store location and saves rows
 * the user edited. OnGet loads rows into appointmentSetupList, which the form binds back on post.
 * OnPost refuses users without update permission and sends only rows marked IsSave to the add
 * procedure, one call per row. It then writes an audit entry and redirects back with the
 * navigation id. Org, store location and user ids always come from the session, never from posted
 * rows.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.FrontOffice.AppointmentScheduling.AppointmentSetup
{
    /// <summary>
    /// One row of the setup grid. It is filled from the result columns of pAppointmentSetupGet and
    /// refilled from form fields on post.
    /// </summary>
    public class AppointmentSetup
    {
        public int Id { get; set; }
        public int ExamSubTypeId { get; set; }
        public string? Title { get; set; }
        public int MainTypeId { get; set; }
        public string? MainType { get; set; }
        public bool IsActive { get; set; }
        public bool IsDirectApproved { get; set; }
        public bool IsOnline { get; set; }
        public bool IsOffline { get; set; }
        public bool IsOfflineSaveState { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        /// <summary>
        /// Form-only flag: OnPost writes just the rows where this is true, and AddSubTypeList does
        /// not send it to the database.
        /// </summary>
        public bool IsSave { get; set; }
    }
    public class IndexModel : MasterPageModel
    {
        #region Constructor
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        public IndexModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The field takes the value from getconnectionstring(configuration), not the injected
            // options, which reach only the base class. It must be set before SetScreenTitle and
            // clConnObj use it.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)BaseFrameworkBE.FrontOfficeScreenId.AppointmentScheduling.AppointmentSetup, strConnectionString);
            // Read from the query string so the value survives the redirect at the end of OnPost.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            // Permission is checked once per request, when the page model is built. OnPost relies
            // on this value before any write.
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Appointment.AppointmentSetup, BaseFrameworkBE.PermissionType.Update);
        }
        #endregion

        #region Properties
        public string? ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        [BindProperty] public int? hdnNavId { get; private set; }
        [BindProperty] public List<AppointmentSetup>? appointmentSetupList { get; set; }
        #endregion

        #region Instance Variables
        /// <summary>
        /// Each access builds a new clConn, so a single method call below may create several
        /// instances, one per GetSqlParam and Execute call.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        #endregion

        #region Page Event Methods
        public async Task OnGet()
        {
            await GetAvailableReason();
        }
        public async Task<IActionResult> OnPost()
        {
            // Returns before any row is written or any audit entry is made.
            if (!AllowEdit)
                return Forbid();
            if (appointmentSetupList != null && appointmentSetupList.Count > 0)
            {
                // If no row is flagged, an empty list is passed and no procedure call happens, but
                // the save audit below is still written.
                await AddSubTypeList(appointmentSetupList.Where(e => e.IsSave == true).ToList());
            }
            // This is reached only when AddSubTypeList completes, because that method rethrows on
            // failure.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                        SecuritySession.UserProfile.UserId,
                                        SecuritySession.UserProfile.SessionId,
                                        (int)BaseFrameworkBE.FrontOfficeScreenId.AppointmentScheduling.AppointmentSetup,
                                        BaseFrameworkBE.AuditActions.Save.ToString(),
                                        0,
                                        "",
                                        (int)BaseFrameworkBE.ModuleList.Configuration,
                                        2023,
                                        false,
                                        false,
                                        null);
            TempData["Message"] = "Data Save Successfully";
            // The redirect makes the browser issue a GET, so OnGet reloads the list from the
            // database. The TempData message carries across that redirect.
            return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
        }
        #endregion

        #region Page Action Methods
        private async Task GetAvailableReason()
        {
            // An empty SubTypeMaster sends its default Id, Title, MainTypeId and OrgId with
            // wildcard search on, so the procedure receives no specific filter from this page.
            appointmentSetupList = await GetSubTypeList(new SubTypeMaster(), true);
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                        SecuritySession.UserProfile.UserId,
                                        SecuritySession.UserProfile.SessionId,
                                        (int)BaseFrameworkBE.FrontOfficeScreenId.AppointmentScheduling.AppointmentSetup,
                                        BaseFrameworkBE.AuditActions.Search.ToString(),
                                        0,
                                        "",
                                        (int)BaseFrameworkBE.ModuleList.Configuration,
                                        2023,
                                        false,
                                        false,
                                        null);
        }
        #endregion

        /// <summary>
        /// Runs the get procedure and maps its rows to AppointmentSetup. Errors are logged and
        /// swallowed, so callers get an empty list instead of an exception. The store location
        /// filter comes from the session, not from SubTypeObject.
        /// </summary>
        public async Task<List<AppointmentSetup>> GetSubTypeList(SubTypeMaster SubTypeObject, Boolean IsWildCardSearch)
        {
            List<AppointmentSetup> appointmentSetups = new List<AppointmentSetup>();
            string _GetSubType = @"[sAppointment].[pAppointmentSetupGet]";
            try
            {
                appointmentSetups = (await clConnObj.ExecuteSQLAsync<AppointmentSetup>(_GetSubType,
                                                             CommandType.StoredProcedure,
                                                        new SqlParameter[]
                                                        { clConnObj.GetSqlParam("@rId",SqlDbType.Int,SubTypeObject.Id),
                                                          clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,SubTypeObject.Title),
                                                          clConnObj.GetSqlParam("@rMainTypeId",SqlDbType.Int,SubTypeObject.MainTypeId),
                                                          clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SubTypeObject.OrgId),
                                                          clConnObj.GetSqlParam("@rIsWildCardSearch",SqlDbType.Bit,IsWildCardSearch.ToString()),
                                                          clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.BigInt,SecuritySession.UserProfile.StoreLocationId)
                                                        })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return appointmentSetups;
        }
        /// <summary>
        /// Sends each row to the add procedure in list order, awaiting one call before the next.
        /// The calls are separate, so if one fails, the rows sent before it have already been
        /// passed to the procedure.
        /// </summary>
        public async Task<List<AppointmentSetup>> AddSubTypeList(List<AppointmentSetup> appointmentSetups)
        {
            string _GetSubType = @"[sAppointment].[pAppointmentSetupAdd]";
            try
            {
                foreach (var appointmentSetup in appointmentSetups)
                {
                    await clConnObj.ExecuteDMLSQLAsync(_GetSubType,
                                                             CommandType.StoredProcedure,
                                                        new SqlParameter[]
                                                        { clConnObj.GetSqlParam("@rId",SqlDbType.Int,appointmentSetup.Id),
                                                          clConnObj.GetSqlParam("@rExamSubTypeId",SqlDbType.Int,appointmentSetup.ExamSubTypeId),
                                                          clConnObj.GetSqlParam("@rIsActive",SqlDbType.SmallInt,appointmentSetup.IsActive?"1":"0"),
                                                          clConnObj.GetSqlParam("@rIsDirectApproved",SqlDbType.SmallInt,appointmentSetup.IsDirectApproved?"1":"0"),
                                                          clConnObj.GetSqlParam("@rIsOnline",SqlDbType.SmallInt,appointmentSetup.IsOnline?"1":"0"),
                                                          clConnObj.GetSqlParam("@rIsOffline",SqlDbType.SmallInt,appointmentSetup.IsOffline?"1":"0"),
                                                          clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId),
                                                          clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId),
                                                          clConnObj.GetSqlParam("@rUserId",SqlDbType.Int,SecuritySession.UserProfile.UserId.ToString())
                                                        });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Rethrows after logging, so OnPost stops before the audit entry and the success
                // message.
                throw;
            }
            // Returns the same list it was given. OnPost does not use the result.
            return appointmentSetups;
        }
    }
}
