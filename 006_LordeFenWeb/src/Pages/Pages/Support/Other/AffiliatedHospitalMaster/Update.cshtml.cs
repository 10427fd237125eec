/*
 * Shows one affiliated hospital record for editing, saves changes and deletes it, each action
 * gated by create, edit and delete permissions read in the constructor. A GET decodes the record
 * id from the query, fills the service, country and state dropdowns, then reads the record's
 * details and copies the matching row into the bound properties. A save copies the bound
 * properties into a ConnectTypeMaster and validates the email. It refuses to mark a record
 * obsolete while doctor rows still reference it, then maps the database return code to a TempData
 * message. A delete runs the same reference check before calling the delete routine. Dropdown
 * lists live only for one request, so handlers that re-render the form reload them first.
 */
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Serilog;
using System.Data;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.Support.Other.AffiliatedHospitalMaster
{
    public class UpdateModel : MasterPageModel
    {
        #region ..Constructor..
        /// <summary>
        /// Replaced in the constructor by the value from getconnectionstring, not the injected
        /// options; every data helper below is built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) :
             base(httpContextAccessor, _strConnectionString)
        {
            // Failures here are only logged, so the page still constructs; if the exception comes
            // before GetPermission, all three permissions stay false and both post handlers refuse
            // the request.
            try
            {
                // Must run first, because SetScreenTitle and every helper property depend on the
                // connection string.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)SupportScreenId.Other.AffiliatedHospitalMaster, strConnectionString);
                // Carried back on every redirect to Index, Create and Update so the navigation
                // context survives.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region ..Properties..
        /// <summary>
        /// Returns a fresh instance on every access, so no connection object is shared between
        /// calls.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        public bool EnableEdit { get; set; }
        public bool EnableDelete { get; set; }
        /// <summary>
        /// Also rebuilt on each access; each database call in this page gets its own instance.
        /// </summary>
        public ConnectTypeMasterDB ConnectTypeObject
        {
            get { return new ConnectTypeMasterDB(strConnectionString); }
        } 
        /// <summary>
        /// Source of the dropdown lists; a new instance per access, like the two properties above.
        /// </summary>
        private CommonAffiliatedHospitalMaster CommonObj
        {
            get { return new CommonAffiliatedHospitalMaster(strConnectionString); }
        }
        [BindProperty]
        public int? hdnNavId { get; set; }
        [BindProperty]
        public int Id { get; set; } = 0;
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public int OrgId { get; set; } = 0;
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
        public string ErrorMessage { get; private set; } = "";
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public bool CashLess { get; set; }
        #endregion

        #region ..Methods..
        /// <summary>
        /// Makes three lookups against the same task id; OnPost reads AllowEdit and OnPostDelete
        /// reads AllowDelete, while AllowCreate is only exposed to the page.
        /// </summary>
        private void GetPermission()
        {
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed(Convert.ToInt32(TaskId.Other.AffiliatedHospitalMaster), PermissionType.Create);
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(Convert.ToInt32(TaskId.Other.AffiliatedHospitalMaster), PermissionType.Update);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed(Convert.ToInt32(TaskId.Other.AffiliatedHospitalMaster), PermissionType.Delete);
        }
        /// <summary>
        /// Only an empty string skips loading; the page then renders with empty dropdowns. Any
        /// exception from decoding, conversion or reading the record redirects to Index with "No
        /// Record Found".
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                if (Id != "")
                {
                    Id = LordeFen.Core.Common.Common.Decode(Id);

                    // Lists are loaded before the record is read, so the state list is chosen from
                    // CountryId as it stands on entry, which is 0 on a GET.
                    await LoadAffiliatedHospital();

                    await getControlsValue(Convert.ToInt32(Id));

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "No Record Found";
                return RedirectToPage("./Index", new { hdnNavId });
            }

            return Page();
        }
        /// <summary>
        /// Id arrives still encoded; ModifyAffiliatedHospital decodes it. A return of 2 means the
        /// update succeeded and leads to a redirect to Create. Other codes, such as -103 for a bad
        /// email, -101 for a referenced obsolete record, or 3 and 4 for duplicates, re-render this
        /// page with reloaded lists and the TempData message already set.
        /// </summary>
        public async Task<IActionResult> OnPost(string Id)
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to update";
                return Page();
            }
            try
            {
                Int64 retValue = await ModifyAffiliatedHospital(Id);
                if (retValue == 2)
                {
                    return RedirectToPage("./Create", new { hdnNavId });
                }
                await LoadAffiliatedHospital();
                return Page();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return Page();
            }
        }
        /// <summary>
        /// Decodes the id and refuses deletion when any doctor row references the hospital.
        /// Otherwise it deletes, writes an audit entry on success, and re-renders the page.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete";
                return Page();
            }
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                CommonUtilityDB commonUtilityDBobj = new CommonUtilityDB(strConnectionString);
                Int64 retValue = 0;
                bool IsReferred = false;

                IsReferred = await IsReferedInTransaction(Convert.ToInt32(Id));

                if (IsReferred)
                {
                    TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                    await LoadAffiliatedHospital();
                    // The decoded id is re-encoded so that OnGet on the Update page can decode it
                    // again after the redirect.
                    return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId });
                }
                else
                {
                    // A return of 1 means success. Both 0 and -101 map to the same generic
                    // message, and any other value leaves no message.
                    retValue = await ConnectTypeObject.DeleteAffiliatedHospitalMaster(
                        SecuritySession.UserProfile.OrgId,
                        Convert.ToInt32(Id));
                    if (retValue == 1)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                            SecuritySession.UserProfile.UserId,
                            SecuritySession.UserProfile.SessionId,
                            Convert.ToInt32(SupportScreenId.Other.AffiliatedHospitalMaster),
                            "Delete",
                            0, "");
                        TempData["Message"] = "Record Deleted";
                    }
                    else if (retValue == 0)
                        TempData["ErrorMessage"] = "Error on loading data";
                    else if (retValue == -101)
                        TempData["ErrorMessage"] = "Error on loading data";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

            return Page();
        }
        /// <summary>
        /// Builds a filter object from the current bound values and sends it to the details query.
        /// It then picks the row whose Id matches. If no row matches, SingleOrDefault returns null
        /// and the next line throws; OnGet catches that and redirects. If two rows match,
        /// SingleOrDefault throws.
        /// </summary>
        public async Task getControlsValue(int Id)
        {
            if (this.Name == null)
                this.Name = "";
            if (this.Code == null)
                this.Code = "";

            ConnectTypeMaster ConnectTypeInfo = new ConnectTypeMaster();
            ConnectTypeInfo.Id = Id;
            ConnectTypeInfo.Code = Code;
            ConnectTypeInfo.Title = Name;
            ConnectTypeInfo.CountryId = CountryId;
            // Zero means no country chosen, so the unfiltered state list is loaded; any other
            // value filters states by that country.
            if (CountryId == 0)
            {
                _StateList = await CommonObj.LoadStates(0);
            }
            else
            {
                _StateList = await CommonObj.LoadStatesByCountyId(CountryId);
            }
            ConnectTypeInfo.StateId = StateId;
            ConnectTypeInfo.AffiliatedHospitalId = AffiliatedServiceId;
            var result = await ConnectTypeObject.GetAffiliatedHospitalMasterDetails(
                SecuritySession.UserProfile.OrgId, ConnectTypeInfo);
            if ((result != null) && (result.Count > 0))
            {
                // The query may return several rows for the filter, so the requested one is
                // selected by Id.
                ConnectTypeInfo = result.SingleOrDefault(x => x.Id == Id);

                Id = ConnectTypeInfo.Id;
                Name = ConnectTypeInfo.Title;
                Code = ConnectTypeInfo.Code;
                AffiliatedServiceId = ConnectTypeInfo.AffiliatedServiceId;
                StreetOne = ConnectTypeInfo.StreetOne;
                StreetTwo = ConnectTypeInfo.StreetTwo;
                StreetThree = ConnectTypeInfo.StreetThree;
                CountryId = ConnectTypeInfo.CountryId;
                StateId = ConnectTypeInfo.StateId;
                City = ConnectTypeInfo.City;
                ZipCode = ConnectTypeInfo.ZipCode;
                ContactNo = ConnectTypeInfo.ContactNo;
                Speciality = ConnectTypeInfo.Speciality;
                Timings = ConnectTypeInfo.Timings;
                // The entity spells the property website and the cash-less flag IsCashLess, so
                // these lines map to the page's WebSite and CashLess names.
                WebSite = ConnectTypeInfo.website;
                Email = ConnectTypeInfo.Email;
                Remark = ConnectTypeInfo.Remark;
                IsObsolete = ConnectTypeInfo.IsObsolete;
                CashLess = ConnectTypeInfo.IsCashLess;
            }
            else
            {
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Returns -103 for an invalid email and -101 when an obsolete record is still referenced.
        /// Otherwise it returns the save routine's code: 2 updated, 3 duplicate code, 4 duplicate
        /// name, anything else a generic failure. Null text fields become empty strings first, so
        /// no null string reaches the save call.
        /// </summary>
        private async Task<Int64> ModifyAffiliatedHospital(string Id)
        {
            Id = LordeFen.Core.Common.Common.Decode(Id);
            ConnectTypeMaster ConnectTypeInfo = new ConnectTypeMaster();

            if (this.Name == null)
                this.Name = "";
            if (this.Code == null)
                this.Code = "";
            if (this.StreetOne == null)
                this.StreetOne = "";
            if (this.StreetTwo == null)
                this.StreetTwo = "";
            if (this.StreetThree == null)
                this.StreetThree = "";
            if (this.City == null)
                this.City = "";
            if (this.ZipCode == null)
                this.ZipCode = "";
            if (this.ContactNo == null)
                this.ContactNo = "";
            if (this.Remark == null)
                this.Remark = "";
            if (this.Speciality == null)
                this.Speciality = "";
            if (this.WebSite == null)
                this.WebSite = "";
            if (this.Email == null)
                this.Email = "";
            if (this.Timings == null)
                this.Timings = "";

            ConnectTypeInfo.Id = Convert.ToInt32(Id);
            ConnectTypeInfo.Title = Name;
            ConnectTypeInfo.Code = Code;
            ConnectTypeInfo.AffiliatedServiceId = this.AffiliatedServiceId;
            ConnectTypeInfo.StreetOne = this.StreetOne;
            ConnectTypeInfo.StreetTwo = this.StreetTwo;
            ConnectTypeInfo.StreetThree = this.StreetThree;
            ConnectTypeInfo.CountryId = this.CountryId;
            ConnectTypeInfo.StateId = this.StateId;
            ConnectTypeInfo.City = this.City;
            ConnectTypeInfo.ZipCode = this.ZipCode;
            ConnectTypeInfo.ContactNo = this.ContactNo;
            ConnectTypeInfo.Speciality = this.Speciality;
            ConnectTypeInfo.Timings = this.Timings;
            ConnectTypeInfo.website = this.WebSite;
            ConnectTypeInfo.Remark = this.Remark;
            ConnectTypeInfo.IsObsolete = this.IsObsolete;
            ConnectTypeInfo.IsCashLess = this.CashLess;

            bool IsReferred = false;
            if (!string.IsNullOrEmpty(this.Email))
            {
                string pattern = @"^[A-Z0-9._%+-]+@([A-Z0-9-]+\.)+[A-Z]{2,4}$";
                bool isMatch = Regex.IsMatch(this.Email, pattern, RegexOptions.IgnoreCase);
                if (!isMatch)
                {
                    TempData["ErrorMessage"] = "Invalid email address";
                    await LoadAffiliatedHospital();
                    return -103;
                }
                ConnectTypeInfo.Email = Email;
            }
            else
            {
                // Email cannot be null here because of the normalisation above, so this stores an
                // empty string.
                ConnectTypeInfo.Email = Email;
            }

            // The reference query runs only when the record is being marked obsolete; saving an
            // active record skips it.
            if (IsObsolete)
            {
                IsReferred = await IsReferedInTransaction(Convert.ToInt32(Id));
                if (IsReferred)
                {
                    TempData["ErrorMessage"] = "Referred record can not be InActive";
                    return -101;
                }
            }  
            // The same call performs the update; ConnectTypeInfo carries the decoded Id of the
            // existing row.
            Int64 errorCode = await ConnectTypeObject.InsertAffiliatedHospitalMaster(
                SecuritySession.UserProfile.OrgId,
                ConnectTypeInfo);

            if (errorCode == 2)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId,
                    Convert.ToInt32(SupportScreenId.Other.AffiliatedHospitalMaster),
                    "Update",
                    0, "");
                TempData["Message"] = "Affiliated Hospital Master Successfully Updated";
            }
            else
            if (errorCode == 3)
                TempData["ErrorMessage"] = "Code Already Exists";
            else if (errorCode == 4)
                TempData["ErrorMessage"] = "Name Already Exists";
            else
                TempData["ErrorMessage"] = "Error in Updation";

            // Any non-negative code clears the text fields, including the duplicate codes 3 and 4;
            // the negative validation codes keep what the user typed.
            if (errorCode >= 0)
            {
                await ClearUI();
            }

            return errorCode;
        }
        /// <summary>
        /// Resets only the text fields; ids, CountryId, StateId, AffiliatedServiceId and the two
        /// flags keep their values. The reload that follows therefore still filters states by the
        /// retained CountryId.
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
            this.Email = "";
            this.Timings = "";

            await LoadAffiliatedHospital();
        }
        /// <summary>
        /// Rebuilds all three dropdowns, because bound lists are not repopulated from a post; a
        /// CountryId of 0 loads the unfiltered state list.
        /// </summary>
        private async Task LoadAffiliatedHospital()
        {
            _AffiliatedServiceList = await CommonObj.LoadAffiliatedService();
            _CountryList = await CommonObj.LoadCountry(0);
            if (CountryId == 0)
            {
                _StateList = await CommonObj.LoadStates(0);
            }
            else
            {
                _StateList = await CommonObj.LoadStatesByCountyId(CountryId);
            }
        }
        /// <summary>
        /// Any row in the hospital-doctor table with this hospital id counts as a reference. The
        /// rows are mapped to SelectListItem only so they can be counted.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            string query = "select Id from sSupport.tAffiliatedHospitalDoctor where AffiliatedHospitalId = @AffiliatedHospitalId";
            var ChildTable = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, new SqlParameter("@AffiliatedHospitalId", tableRowId));
            if ((ChildTable.ToList()).Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Handler answering requests with handler=State. It returns the states of the given
        /// country as JSON so the state dropdown can be refilled without a full post.
        /// </summary>
        public async Task<JsonResult> OnGetState(int countryId)
        {
            _StateList = await CommonObj.LoadStatesByCountyId(countryId);

            return new JsonResult(_StateList);
        }
        #endregion
    }
}
