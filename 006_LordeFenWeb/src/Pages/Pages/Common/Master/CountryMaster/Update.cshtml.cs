/*
 * Backs the page that edits or deletes one country, picked by its encoded name. OnGet decodes the
 * name and loads the record into the bound fields. OnPost checks edit or create permission
 * depending on CountryId, blocks marking a referenced country obsolete, then saves through
 * CommonCountryMaster. It redirects to Create on success and back to this page otherwise.
 * OnPostDelete checks delete permission, decodes the name and id, deletes through CountryMasterDB
 * and maps its result code to a message. Permissions and hdnNavId are set in the constructor, and
 * hdnNavId is carried on every redirect.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.UserSecrets;
using Microsoft.AspNetCore.Http;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Http.Features;
using System.Net.Http;
using Serilog;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Common.Master.CountryMaster
{
    using CountryMaster = LordeFen.Core.Application.MasterBE.CountryMaster;
    using Common = LordeFen.Core.Common.Common;

    /// <summary>
    /// Update Country
    /// </summary>
    public class UpdateModel : MasterPageModel
    {

        /// <summary>
        /// Set in the constructor from configuration; the injected options only go to the base
        /// class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string? ScreenName { get; set; }
        public bool EnableEdit { get; set; }
        public bool EnableDelete { get; set; }
        [BindProperty]
        public String CountryName { get; set; } = null!;
        [BindProperty]
        public int CountryId { get; set; }
        [BindProperty]
        public string Nationality { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        public CommonCountryMaster _CommonCountryMaster
        {
            get
            {
                return new CommonCountryMaster(strConnectionString);
            }
        }

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            // Errors are logged and swallowed. A failure before GetPermission leaves every
            // permission flag false, so OnPost and OnPostDelete answer "Access Denied".
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(CommonScreenId.Master.CountryMaster, strConnectionString);
                GetPermission();
                // A missing hdnNavId query value converts to 0 and is passed on in the redirects.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Builds a fresh CountryMasterDB on every access, used for the lookup and the delete.
        /// </summary>
        private CountryMasterDB CountryDBObject
        {
            get
            {
                return new CountryMasterDB(strConnectionString);
            }
        }
        private void GetPermission()
        {
            AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CountryMaster, PermissionType.Create);

            AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CountryMaster, PermissionType.Update);

            AllowDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CountryMaster, PermissionType.Delete);
        }
        /// <summary>
        /// Onget
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> OnGet(string Name)
        {
            // A record that is not found only sets an error message and still renders the page. An
            // exception instead redirects to Index with "Record Not Found".
            try
            {
                // Name arrives encoded and must pass through Common.Decode before the lookup. This
                // matches the Common.Encode used when redirecting back here.
                Name = LordeFen.Core.Common.Common.Decode(Name);
                await GetSelectedCountryDetails(Name);
            }
            catch (Exception emp)
            {
                Log.Error(emp, emp.Message);

                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }
        /// <summary>
        /// OnPost
        /// </summary>
        /// <returns></returns>
        public async Task<ActionResult> OnPost()
        {
            int intResult = 0;
            // A CountryId above zero means an edit, so AllowEdit is required; zero falls back to
            // AllowCreate. For example, CountryId 5 with AllowEdit false redirects to Index with
            // "Access Denied" before any save.
            if (CountryId > 0 ? !AllowEdit : !AllowCreate)
            {
                TempData["ErrorMessage"] = "Access Denied";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            try
            {
                intResult = await CreateOrUpdateCountry();
                // Only 1 counts as success and sends the user to the Create page, carrying the
                // TempData message across the redirect.
                if (intResult == 1)
                {

                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
            }
            catch (Exception emp)
            {
                Log.Error(emp, emp.Message);

                TempData["ErrorMessage"] = "Error on loading data";

            }
            // Failures return to this page keyed by the current CountryName, and this includes a
            // refused change to obsolete. SetClear runs only on success, so the name is still
            // populated here.
            return RedirectToPage("./Update", "", new { Name = LordeFen.Core.Common.Common.Encode(CountryName), hdnNavId = hdnNavId });
        }
        /// <summary>
        /// Deletes the selected country and redirects to the Create page on success.
        /// </summary>
        /// <returns></returns>


        public async Task<IActionResult> OnPostDelete(string Name, string Id)
        {
            // Name has not been decoded yet at this point, so it is passed back unchanged in its
            // encoded form.
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "Access Denied";
                return RedirectToPage("./Update", "", new { Name = Name, hdnNavId = hdnNavId });
            }
            try
            {
                Name = LordeFen.Core.Common.Common.Decode(Name);
                Id = LordeFen.Core.Common.Common.Decode(Id);
                int result = 0;
                // int.Parse throws on a decoded Id that is not numeric, and that exception is
                // handled by the catch below.
                result = await CountryDBObject.DeleteCountry(SecuritySession.UserProfile.OrgId, int.Parse(Id));
                // -101 means the row is still referenced and gets its own message. 0 is a generic
                // failure, and 1 writes the audit entry and goes to Create. Any other value sets
                // no new message and falls through to the redirect back to this page.
                if (result != -101)
                {
                    switch (result)
                    {
                        case 0:

                            TempData["ErrorMessage"] = "Error on loading data";
                            break;
                        case 1:
                            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 7, "Delete", 0, Name, 3, 2023, false, false, null);
                            TempData["Message"] = "Record Deleted";

                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Referred Record cannot be Deleted";
                }
            }
            catch (Exception emp)
            {
                Log.Error(emp, emp.Message);
                TempData["ErrorMessage"] = "Error on loading data";

            }
            // Name was decoded above, so it is encoded again to keep the query in the form OnGet
            // expects.
            return RedirectToPage("./Update", "", new { Name = LordeFen.Core.Common.Common.Encode(Name), hdnNavId = hdnNavId });

        }
        /// <summary>
        /// CreateOrUpdateCountry
        /// </summary>
        /// <returns></returns>
        public async Task<int> CreateOrUpdateCountry()
        {
            // Unlike the Create page, this passes the bound CountryId and IsObsolete. An existing
            // record therefore takes CommonCountryMaster's update branch.
            CountryMaster _countryMaster = new CountryMaster();
            _countryMaster.Title = CountryName;
            var vCountryName = CountryName;
            _countryMaster.Nationality = Nationality;
            _countryMaster.Id = CountryId;
            _countryMaster.CreatedBy = SecuritySession.UserProfile.UserId;
            _countryMaster.IsObsolete = IsObsolete;
            _countryMaster.OrgId = SecuritySession.UserProfile.OrgId;
            Boolean IsReferedTransaction = false;
            // Only a change to obsolete is checked for references. For example, ticking IsObsolete
            // on a country still referenced elsewhere returns 0 with "Referred Record cannot be
            // InActive", and nothing is saved.
            if (IsObsolete)
            {
                IsReferedTransaction = await IsReferedInTransaction(Convert.ToInt32(CountryId));
                if (IsReferedTransaction)
                {
                    TempData["ErrorMessage"] = "Referred Record cannot be InActive";
                    return 0;
                }
            }
            IDictionary<string, string> DataResult = null;
            DataResult = await _CommonCountryMaster.CreateOrUpdateCountry(_countryMaster);
            if (DataResult != null)
            {
                // Returns 1 only for the success marker, which OnPost uses to choose the Create
                // redirect. For Id "2" the error text stays in TempData for the redirect back to
                // Update.
                if (DataResult["Id"].ToString() == "1")
                {
                    TempData["Message"] = DataResult["Tempvalue"].ToString();
                    SetClear();
                    return 1;
                }
                if (DataResult["Id"].ToString() == "2")
                {
                    TempData["ErrorMessage"] = DataResult["Tempvalue"].ToString();
                    return 0;
                }
            }
            // Fallback for a null dictionary or an "Id" value other than "1" or "2".
            TempData["ErrorMessage"] = "Error in Updation";
            return 0;
        }
        /// <summary>
        /// GetSelectedCountryDetails
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        private async Task GetSelectedCountryDetails(string Name)
        {
            // A null or empty name skips the query and only sets an error, so the fields keep
            // their defaults and CountryId stays 0.
            if (!string.IsNullOrEmpty(Name))
            {
                CountryMaster? CountryData;
                /// Step 1 : Calling Db class For Getting Data
                CountryData = await CountryDBObject.GetSelectedCountryDetails(SecuritySession.UserProfile.OrgId, Name);

                // A null lookup result is reported the same way as a missing name.
                if (CountryData != null)
                {
                    CountryName = CountryData.Title;
                    Nationality = CountryData.Nationality;
                    IsObsolete = CountryData.IsObsolete;
                    CountryId = CountryData.Id;
                }
                else
                {
                    TempData["ErrorMessage"] = "Error on Loading";
                }
            }
            else
            {
                TempData["ErrorMessage"] = "Error on Loading";
            }
        }
        /// <summary>
        /// SetClear
        /// </summary>
        private void SetClear()
        {
            CountryName = "";
            Nationality = "";
        }
        /// <summary>
        /// Asks CommonUtilityDB whether the Countries row with this id is referenced elsewhere. A
        /// true result blocks the change to obsolete in CreateOrUpdateCountry.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            /// Add referral change
            CommonUtilityDB commonUtilityDB1 = new CommonUtilityDB(strConnectionString);
            CommonUtility commonUtility = new CommonUtility();
            commonUtility.TableEnumValue = TableEnum.Countries;
            commonUtility.IsScreenNameReturn = false;
            commonUtility.TableRowId = Convert.ToInt32(tableRowId);
            bool result = await commonUtilityDB1.CheckForReferalIntigrity(commonUtility);
            return result;
        }
    }
}
