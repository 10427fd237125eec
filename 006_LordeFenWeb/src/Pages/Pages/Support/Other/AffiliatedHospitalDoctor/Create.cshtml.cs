/*
 * Handles the form for adding a doctor to an affiliated hospital. The constructor reads hdnNavId
 * from the query string and sets the screen title and the create permission, and OnGet fills the
 * hospital dropdown through CommonAffiliatedHospitalDoctor. OnPost stops at once without the
 * create permission. Otherwise it turns the bound form fields into a ConnectTypeMaster, passes it
 * with the session OrgId to ConnectTypeMasterDB.InsertAffiliatedDoctor, and maps the returned code
 * to a TempData message. Success writes an audit entry and redirects back to this page; failure
 * re-renders it with the dropdown reloaded.
 */
#region References
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
#endregion
namespace LordeFen.Web.Pages.Pages.Support.Other.AffiliatedHospitalDoctor
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from configuration, not from the injected options that go to
        /// the base class, and every data object on this page is built with it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #region Properties
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Carried through the redirect after a successful create, so the navigation id stays in
        /// the query string the constructor reads.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; set; }

        #region Getters and Setters
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public int OrgId { get; set; }
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public string HospitalName { get; set; }
        [BindProperty]
        public string DoctorName { get; set; }
        [BindProperty]
        public string DoctorContactNo { get; set; }
        [BindProperty]
        public string DoctorSpeciality { get; set; }
        [BindProperty]
        public string DoctorRemark { get; set; }
        [BindProperty]
        public List<SelectListItem> _AffiliatedHospitalList { get; set; }
        [BindProperty]
        public int AffiliatedHospitalId { get; set; }
        #endregion

        [BindProperty]
        public List<ConnectTypeMaster> _AffiliatedHospitalDetailList { get; set; }
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";
        [BindProperty]
        public string Message { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        #endregion

        #region Construction
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Any exception here is logged and swallowed, so the page still builds; if it happens
            // before GetPermission, AllowCreate stays false and OnPost refuses to save.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(SupportScreenId.Other.AffiliatedHospitalDoctor, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region Common
        private CommonAffiliatedHospitalDoctor CommonObj => new CommonAffiliatedHospitalDoctor(strConnectionString);
        #endregion

        #region Properties
        public ConnectTypeMasterDB ConnectTypeObject
        {
            get
            {
                return new ConnectTypeMasterDB(strConnectionString);
            }
        }
        #endregion

        #region Public Methods
        private void GetPermission()
        {
            // Only the create permission is read here; AllowEdit and AllowDelete keep their
            // default false on this page.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedHospitalDoctor, PermissionType.Create);
        }
        #endregion
        public async Task OnGet()
        {
            await LoadAffiliatedHospital();
        }

        public async Task<ActionResult> OnPost()
        {
            // The refusal re-renders the page without reaching the store, and the message travels
            // in TempData rather than ErrorMessage.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return Page();
            }
            try
            {
                // Model binding turns an empty text box into null, so these four fields are
                // normalised to empty strings before they reach the store.
                if (DoctorContactNo == null)
                {
                    DoctorContactNo = "";
                }
                if (DoctorName == null)
                {
                    DoctorName = "";
                }
                if (DoctorSpeciality == null)
                {
                    DoctorSpeciality = "";

                }
                if (DoctorRemark == null)
                {
                    DoctorRemark = "";
                }
                ConnectTypeMaster ConnectTypeInfo = new ConnectTypeMaster();
                ConnectTypeInfo.AffiliatedHospitalId = AffiliatedHospitalId;
                ConnectTypeInfo.HospitalName = HospitalName;
                // The doctor's name is stored in the entity's Title field.
                ConnectTypeInfo.Title = DoctorName;
                ConnectTypeInfo.ContactNo = DoctorContactNo;
                ConnectTypeInfo.Speciality = DoctorSpeciality;
                ConnectTypeInfo.Remark = DoctorRemark;


                long errorCode = 0;
                int res = await ConnectTypeObject.InsertAffiliatedDoctor(SecuritySession.UserProfile.OrgId, ConnectTypeInfo);
                errorCode = res;
                // Zero or a positive code counts as success. For example, res = 1 writes the audit
                // entry and redirects, res = -102 reports a duplicate doctor name, and res = -7
                // gives the generic creation error.
                if (errorCode >= 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.AffiliatedHospitalDoctor, "Create", 0, "", 3, 2023);
                    TempData["Message"] = "Affiliated Hospital Doctor Successfully Created";
                    // Redirecting after the post keeps a browser refresh from repeating the
                    // insert, and TempData carries the success message across the redirect.
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
                else
                {
                    if (errorCode == -102)
                    {
                        TempData["ErrorMessage"] = "Doctor Name Already Exists";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in Creation";
                    }
                    // The failed post re-renders the same page, so the dropdown options are
                    // fetched again for it to show.
                    await LoadAffiliatedHospital();
                }
                if (errorCode >= 0)
                {
                    await ClearUI();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Any exception in the save path is logged and reported as a loading error, and
                // the page is shown again.
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }

        #region Private Methods
        private async Task LoadAffiliatedHospital()
        {
            _AffiliatedHospitalList = await CommonObj.LoadAffiliatedHospital();
        }
        /// <summary>
        /// Empties the four doctor fields but keeps the selected hospital, then refreshes the
        /// dropdown.
        /// </summary>
        private async Task ClearUI()
        {
            DoctorName = "";
            DoctorContactNo = "";
            DoctorSpeciality = "";
            DoctorRemark = "";
            await LoadAffiliatedHospital();
        }

        #endregion
    }
}
