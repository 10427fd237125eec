/*
 * Backs the page that creates an affiliated hospital record. A GET fills the service and country
 * dropdowns. A POST checks the create permission, copies the bound form fields into a
 * ConnectTypeMaster, validates any non-empty email and inserts the record. A separate GET handler
 * returns the states of a chosen country as JSON. The constructor sets the connection options,
 * screen title, navigation id and permission before any handler runs, so AllowCreate is already
 * known when OnPost checks it. The numeric result of the insert picks the TempData message and
 * decides whether the page redirects or is shown again.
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
using System.Text.RegularExpressions;
namespace LordeFen.Web.Pages.Pages.Support.Other.AffiliatedHospitalMaster
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; set; }
        [BindProperty]
        public int Id { get; set; }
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
        public string StreetOne { get; set; }
        [BindProperty]
        public string StreetTwo { get; set; }
        [BindProperty]
        public string StreetThree { get; set; }
        [BindProperty]
        public string City { get; set; }
        [BindProperty]
        public string ZipCode { get; set; }
        [BindProperty]
        public string ContactNo { get; set; }
        [BindProperty]
        public string Speciality { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public string WebSite { get; set; }
        [BindProperty]
        public string Email { get; set; }
        [BindProperty]
        public string Timings { get; set; }
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";
        [BindProperty]
        public List<SelectListItem> _AffiliatedServiceList { get; set; }
        [BindProperty]
        public int AffiliatedServiceId { get; set; }
        [BindProperty]
        public List<SelectListItem> _CountryList { get; set; }
        [BindProperty]
        public List<SelectListItem> _StateList { get; set; }
        [BindProperty]
        public List<ConnectTypeMaster> AffiliatedServiceList { get; set; }
        [BindProperty]
        public string Message { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public bool CashLess { get; set; }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The field keeps the connection options built from configuration; the injected
                // options go only to the base constructor.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = base.SetScreenTitle(SupportScreenId.Other.AffiliatedHospitalMaster, strConnectionString);
                // A missing hdnNavId query value casts to a null string, which converts to 0. A
                // non-numeric value throws; the catch logs it, and GetPermission is then skipped,
                // so AllowCreate stays false.
                this.hdnNavId = Convert.ToInt32((string)this._httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();


            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Both helper properties build a new object on each read, using the connection options
        /// derived from configuration.
        /// </summary>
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
        private void GetPermission()
        {
            // Only the create permission is looked up here; AllowEdit and AllowDelete keep their
            // default of false.
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedHospitalMaster, PermissionType.Create);
        }

        public async Task OnGet()
        {
            await LoadAffiliatedHospital();
        }
        public async Task<ActionResult> OnPost()
        {
            // Without create permission the page is shown again at once, before the dropdown lists
            // are loaded.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return Page();
            }
            try
            {
                ConnectTypeMaster param = new ConnectTypeMaster();
                // Each bound text field that arrives null is replaced with an empty string, so the
                // record receives "" rather than null. Email is handled the same way, which is why
                // the empty-email branch below stores "".
                if (Name == null)
                {
                    Name = "";
                }
                if (Code == null)
                {
                    Code = "";
                }
                if (this.StreetOne == null)
                {
                    this.StreetOne = "";
                }
                if (this.StreetTwo == null)
                {
                    this.StreetTwo = "";
                }
                if (this.StreetThree == null)
                {
                    this.StreetThree = "";
                }
                if (this.City == null)
                {
                    this.City = "";
                }
                if (this.ZipCode == null)
                {
                    this.ZipCode = "";
                }
                if (this.ContactNo == null)
                {
                    this.ContactNo = "";
                }
                if (this.Remark == null)
                {
                    this.Remark = "";
                }
                if (this.Speciality == null)
                {
                    this.Speciality = "";
                }
                if (WebSite == null)
                {
                    this.WebSite = "";
                }
                if (Timings == null)
                {
                    this.Timings = "";
                }
                if (Email == null)
                {
                    this.Email = "";
                }

                param.Title = Name;
                param.Code = Code;
                param.AffiliatedServiceId = AffiliatedServiceId;
                param.StreetOne = StreetOne;
                param.StreetTwo = StreetTwo;
                param.StreetThree = StreetThree;
                param.CountryId = CountryId;
                param.StateId = StateId;
                param.City = City;
                param.ZipCode = ZipCode;
                param.ContactNo = ContactNo;
                param.Speciality = Speciality;
                param.Timings = Timings;
                param.website = WebSite;
                param.Remark = Remark;
                param.IsObsolete = IsObsolete;
                param.IsCashLess = CashLess;
                // Holds the insert status as the branches below read it: 1 means created, 3 a
                // duplicate code, 4 a duplicate name, and any other value a generic error.
                long codeTp = 0;
                if (!string.IsNullOrEmpty(Email))
                {
                    // Matched ignoring case, the pattern needs a local part of letters, digits or
                    // ._%+- and then @. After that come one or more domain labels, each ending in
                    // a dot, and a final part of 2 to 4 letters. A value with no dot after the @,
                    // or one whose last part has five letters, fails.
                    string EmailId = "^[A-Z0-9._%+-]+@([A-Z0-9-]+\\.)+[A-Z]{2,4}$";
                    bool ValidEmailId = Regex.IsMatch(Email, EmailId, RegexOptions.IgnoreCase);

                    if (!ValidEmailId)
                    {
                        TempData["ErrorMessage"] = "Invalid email address";
                        // The dropdowns are reloaded so that they are filled when the page is
                        // shown again with the typed values.
                        await LoadAffiliatedHospital();
                        return (ActionResult)this.Page();
                    }
                    param.Email = Email;
                }
                else
                {
                    param.Email = Email;
                }
                // The insert uses the org id from the session, not the bound OrgId property.
                codeTp = await this.ConnectTypeObject.InsertAffiliatedHospitalMaster(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, param);
                if (codeTp == 1)
                {
                    // On success an audit entry records the create under the session's org, user
                    // and session ids before the message is stored.
                    await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, 20480, "Create", 0L, "", 3, 2023);
                    TempData["Message"] = "Affiliated Hospital Master Successfully Created";
                    // The redirect carries hdnNavId in the query string so the constructor can
                    // read it again on the next GET. TempData carries the success message across
                    // the redirect.
                    return (ActionResult)RedirectToPage("./Create", new { @hdnNavId = this.hdnNavId });
                }
                else if (codeTp == 3)
                {
                    TempData["ErrorMessage"] = "Code Already Exists";
                }
                else if (codeTp == 4)
                {
                    TempData["ErrorMessage"] = "Name Already Exists";
                }
                else
                {
                    TempData["ErrorMessage"] = "Error in Creation";
                }
                // For status 3, 4 or any other non-negative failure, the text fields are cleared
                // and the dropdowns reloaded. A negative status skips this step, and the posted
                // values stay on the page.
                if (codeTp >= 0)
                {
                    await ClearUI();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return (ActionResult)this.Page();
        }
        /// <summary>
        /// Loads only the service and country dropdowns; states are fetched separately through
        /// OnGetState.
        /// </summary>
        private async Task LoadAffiliatedHospital()
        {
            _AffiliatedServiceList = await CommonObj.LoadAffiliatedService();
            _CountryList = await CommonObj.LoadCountry(0);
        }
        /// <summary>
        /// Answers GET requests for the State handler with the given country's states, returned as
        /// a JSON array of list items.
        /// </summary>
        public async Task<JsonResult> OnGetState(int countryId)
        {
            _StateList = await CommonObj.LoadStatesByCountyId(countryId);
            return new JsonResult(_StateList);
        }
        /// <summary>
        /// Clears only the text fields. The ids, IsObsolete and CashLess keep their posted values,
        /// and both dropdowns are then reloaded.
        /// </summary>
        private async Task ClearUI()
        {
            this.Name = "";
            this.Code = "";
            this.StreetOne = "";
            this.StreetTwo = "";
            this.StreetThree = "";
            this.City = "";
            this.ZipCode = "";
            this.ContactNo = "";
            this.Remark = "";
            this.Speciality = "";
            this.WebSite = "";
            this.Timings = "";
            this.Email = "";
            await LoadAffiliatedHospital();
        }

    }

}
