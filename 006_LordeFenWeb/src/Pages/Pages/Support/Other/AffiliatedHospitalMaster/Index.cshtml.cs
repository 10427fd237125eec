/*
 * Backs the affiliated hospital list page. GET and POST both run the same search and then fill the
 * filter dropdowns. The constructor first sets the connection options, title, navigation id and
 * the create, edit and delete permissions. The search reads the bound name, code, country, state
 * and service filters, normalises them and asks ConnectTypeMasterDB for matching rows under the
 * session's organisation. OnGetState returns the states of one country as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
namespace LordeFen.Web.Pages.Pages.Support.Other.AffiliatedHospitalMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        //Permission
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public int OrgId { get; set; }
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public int CountryId { get; set; }
        [BindProperty]
        public int StateId { get; set; }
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
        public List<SelectListItem> _CountryList { get; set; }
        [BindProperty]
        public List<SelectListItem> _StateList { get; set; }
        [BindProperty]
        public List<SelectListItem> _AffiliatedServiceList { get; set; }
        [BindProperty]
        public int AffiliatedServiceId { get; set; }
        [BindProperty]
        public List<ConnectTypeMaster> _AffiliatedHospitalDetailList { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = base.SetScreenTitle(SupportScreenId.Other.AffiliatedHospitalMaster, strConnectionString);
                // A missing hdnNavId converts to 0. A non-numeric value throws, and the catch then
                // skips GetPermission, so all three permission flags stay false.
                this.hdnNavId = Convert.ToInt32((string)this._httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();

            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
        }
        private CommonAffiliatedHospitalMaster CommonObj
        {
            get
            {
                return new CommonAffiliatedHospitalMaster(strConnectionString);
            }
        }
        public ConnectTypeMasterDB ConnectTypeObject
        {
            get
            {
                return new ConnectTypeMasterDB(strConnectionString);
            }
        }
        /// <summary>
        /// Each permission flag is looked up separately for the same task id.
        /// </summary>
        private void GetPermission()
        {
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedHospitalMaster, PermissionType.Create);
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedHospitalMaster, PermissionType.Update);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedHospitalMaster, PermissionType.Delete);
        }

        public async Task OnGet()
        {
            try
            {
                // The search runs before the dropdowns load, so if it throws, the catch skips the
                // dropdowns as well.
                await SearchGridViewDataBind();
                await LoadAffiliatedService();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }

        }

        /// <summary>
        /// A POST repeats the GET steps with the filters bound from the submitted form, which
        /// re-runs the search with those values.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await SearchGridViewDataBind();
                await LoadAffiliatedService();

            }
            catch (Exception ex)

            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
            return (ActionResult)this.Page();
        }
        private async Task LoadAffiliatedService()
        {
            _AffiliatedServiceList = await CommonObj.LoadAffiliatedService();
            _CountryList = await CommonObj.LoadCountry(0);
           
            // CountryId 0, as on a first GET with no filter bound, loads every state through
            // LoadStates. Any other value loads only that country's states, so the state filter
            // follows the chosen country after a POST.
            if (CountryId == 0)
            {
                _StateList = await CommonObj.LoadStates(0);
            }
            else
            {
                _StateList = await CommonObj.LoadStatesByCountyId(CountryId);
            }
        }
        public async Task<JsonResult> OnGetState(int countryId)
        {
            _StateList = await CommonObj.LoadStatesByCountyId(countryId);
            return new JsonResult(_StateList);
        }
        private async Task SearchGridViewDataBind()
        {
            ConnectTypeMaster param = new ConnectTypeMaster();

            // Null name and code filters become empty strings before they are sent to the search.
            if (Name == null)
            {
                Name = "";
            }
            if (Code == null)
            {
                Code = "";
            }

            param.Title = Name;
            param.Code = Code;
            // The org id always comes from the session and overwrites any posted OrgId value.
            this.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            // Zero or negative ids are sent as 0. For example, StateId -1 becomes 0, while StateId
            // 12 is sent as is.
            if (CountryId > 0)
            {
                param.CountryId = CountryId;
            }
            else
            {
                param.CountryId = 0;
            }
            if (StateId > 0)
            {
                param.StateId = StateId;
            }
            else
            {
                param.StateId = 0;
            }
            if (AffiliatedServiceId > 0)
            {
                param.AffiliatedServiceId = AffiliatedServiceId;
            }
            else
            {
                param.AffiliatedServiceId = 0;
            }
            List<ConnectTypeMaster>? data2 = await this.ConnectTypeObject.GetAffiliatedHospitalMasterDetails(this.OrgId, param);
            // A null result leaves the grid list unchanged, and that list is null on a fresh
            // request.
            if (data2 != null)
            {
                _AffiliatedHospitalDetailList = data2;
            }


        }
    }
}
