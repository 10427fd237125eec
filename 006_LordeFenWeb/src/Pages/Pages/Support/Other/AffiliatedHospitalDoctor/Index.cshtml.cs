/*
 * Lists affiliated hospital doctors for the session user's organisation and lets the user filter
 * them. The constructor reads hdnNavId and sets the screen title and the create, update and delete
 * permissions for the view. OnGet and OnPost run the same two steps. SearchGridViewDataBind builds
 * a ConnectTypeMaster filter from the bound Name, Code and AffiliatedHospitalId and loads the grid
 * through ConnectTypeMasterDB.GetAffiliatedDoctorDetails; LoadAffiliatedHospital then refills the
 * hospital dropdown. OnPost is the search submit, so the same page comes back with the filtered
 * grid.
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
using LordeFen.Core.Framework.BaseFrameworkBE;


using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
#endregion
namespace LordeFen.Web.Pages.Pages.Support.Other.AffiliatedHospitalDoctor
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set from configuration in the constructor; the injected options only go to the base
        /// class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #region Properties
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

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

        #endregion

        #region Construction
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Failures are logged and swallowed, leaving any permission not yet read at false.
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
        /// <summary>
        /// These three flags are only read here and exposed for the view; no handler on this page
        /// checks them.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedHospitalDoctor, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedHospitalDoctor, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedHospitalDoctor, PermissionType.Delete);
        }
        #endregion
        public async Task OnGet()
        {
            // Errors from either load are logged and shown through TempData["Message"], and the
            // page renders with whatever was set before the failure.
            try
            {
                await SearchGridViewDataBind();
                await LoadAffiliatedHospital();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
        }

        /// <summary>
        /// The search form posts here, and the bound filter properties carry the user's criteria
        /// into SearchGridViewDataBind.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await SearchGridViewDataBind();
                await LoadAffiliatedHospital();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
            return Page();
        }
        #region Private Methods
        private async Task LoadAffiliatedHospital()
        {
            _AffiliatedHospitalList = await CommonObj.LoadAffiliatedHospital();
        }


        private async Task SearchGridViewDataBind()
        {
            ConnectTypeMaster ConnectInfo = new ConnectTypeMaster();

            // Unbound or empty filter boxes arrive as null and are sent as empty strings.
            if (Name == null)
            {
                Name = "";
            }
            if (Code == null)
            {
                Code = "";
            }
            
            // The Name filter is passed in the Title field, the field the Create page fills with
            // the doctor's name.
            ConnectInfo.Title = Name;
            ConnectInfo.Code = Code;
            // OrgId is taken from the session every time, overwriting any posted value.
            OrgId = SecuritySession.UserProfile.OrgId;
            // Any id not above zero is sent as 0, so a posted -3 and the unbound default both
            // become 0.
            if (AffiliatedHospitalId > 0)
            {
                ConnectInfo.AffiliatedHospitalId = AffiliatedHospitalId;
            }
            else
            {
                ConnectInfo.AffiliatedHospitalId = 0;
            }

            List<ConnectTypeMaster> list = await ConnectTypeObject.GetAffiliatedDoctorDetails(OrgId, ConnectInfo);
                 

            // When the store returns null, the grid property is left as it was, which on a GET is
            // null because bound properties are not filled on GET requests.
            if (list != null)
            {
                _AffiliatedHospitalDetailList = list;
            }

        }
        #endregion  
    }
}
