/*
 * Razor page model for editing or deleting one city. The city id arrives encoded in the query
 * string and is decoded with Common.Decode in each handler, and redirects carry it back re-encoded
 * with Common.Encode together with hdnNavId. GET loads the countries, the city's fields and the
 * states of its country. POST saves changes but refuses to mark a city obsolete while other
 * records refer to it, and the Delete handler removes the row and audits it. Successful saves and
 * deletes redirect to the Create page, other outcomes redirect back here, with messages passed in
 * TempData.
 */
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Serilog;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using LordeFen.Web.Pages.Pages.Common.Master.CityMaster;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Framework.DatabaseBE;

namespace LordeFen.Web.Pages.Pages.Common.Master.CityMaster
{
    [ResponseCache(CacheProfileName = "NoCache")]
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set from configuration in the constructor; every database helper on this page is built
        /// from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CityMasterDB CityDBObject
        {
            get { return new CityMasterDB(strConnectionString); }
        }
        public CityMasterCommon _CityMasterCommon
        {
            get { return new CityMasterCommon(strConnectionString); }
        }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string? ScreenName { get; set; }

        public bool EnableEdit { get; set; }
        public bool EnableDelete { get; set; }

        [BindProperty]
        public List<SelectListItem>? StateList { get; set; }

        [BindProperty]
        public List<SelectListItem>? CountryList { get; set; }

        [BindProperty]
        public string? Title { get; set; }

        [BindProperty]
        public int StateId { get; set; }
        [BindProperty]
        public string? State { get; set; }

        [BindProperty]
        public int CountryId { get; set; }

        [BindProperty]
        public int CityId { get; set; }

        [BindProperty]
        public string? Message { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public string? Country { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        public class GetSelectList
        {
            public string? StateName { get; set; }
            public string? StateId { get; set; }
            public string? CountryName { get; set; }
            public string? CountryId { get; set; }
        }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {

                strConnectionString = getconnectionstring(configuration);

                ScreenName = this.SetScreenTitle(CommonScreenId.Master.CityMaster, strConnectionString);

                GetPermission();
                // Convert.ToInt32 of a missing value gives 0, so hdnNavId is 0 when the query
                // string has none.
                hdnNavId = Convert.ToInt32((string?)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            AllowCreate = (SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CityMaster, PermissionType.Create));
            AllowEdit = (SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CityMaster, PermissionType.Update));
            AllowDelete = (SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CityMaster, PermissionType.Delete));
        }

        public async Task<IActionResult> OnGet(string cityid)
        {
            try
            {
                // The route value arrives encoded. If it does not decode to an integer, int.Parse
                // throws and the user is sent to Index with "Record Not Found". For example, a
                // value decoding to "15" loads city 15, while one decoding to "0" renders an empty
                // form.
                cityid = LordeFen.Core.Common.Common.Decode(cityid);
                if (int.Parse(cityid) > 0)
                {
                    // Countries are loaded before the city so the country dropdown already has its
                    // items when CountryId is set.
                    CountryList = await _CityMasterCommon.LoadCountry(0);
                    await getControlsValue(Convert.ToInt32(cityid));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }
        public async Task<JsonResult> OnGetState(int countryId)
        {
            StateList = await _CityMasterCommon.LoadStatesByCountyId(countryId);
            return new JsonResult(StateList);
        }

        public async Task<IActionResult> OnPost(string cityid)
        {
            // Checked before anything is decoded or saved; the redirect reuses the bound CityId so
            // the user lands back on the same city.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to update";
                return RedirectToPage("./Update", "", new { cityid = LordeFen.Core.Common.Common.Encode(CityId.ToString()), hdnNavId = hdnNavId });
            }
            try
            {
                // ModifyCityMaster returns 1 only when the save succeeds; that case moves on to
                // the Create page, and any other result returns to this city.
                if (1 == await ModifyCityMaster(cityid))
                {
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Redirecting rather than re-rendering means OnGet rebuilds the form, while the
            // message survives through TempData.
            return RedirectToPage("./Update", "", new { cityid = LordeFen.Core.Common.Common.Encode(CityId.ToString()), hdnNavId = hdnNavId });
        }
        public async Task<IActionResult> OnPostDelete(string Name, string Id)
        {
            try
            {
                // Name and Id both arrive encoded; the decoded Name is used only for the audit
                // entry.
                Name = LordeFen.Core.Common.Common.Decode(Name);
                Id = LordeFen.Core.Common.Common.Decode(Id);
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "Permission Denied";
                    return RedirectToPage("./Update", "", new { cityid = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
                }
                LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB CommonUtility = new LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB(strConnectionString);
                int Value = 0;
                // DeleteRecord works on the table named here, and its integer result selects the
                // message below.
                Value = await CommonUtility.DeleteRecord(SessionHelper.SecuritySession.UserProfile.OrgId, Convert.ToInt64(Id), "sCommon.tCityMaster");
                // 0 is a failure, 1 a successful delete and -101 a row still referred to
                // elsewhere; any other value sets no message and falls through to the redirect
                // back to this city.
                switch (Value)
                {
                    case 0:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    case 1:
                        // The audit entry is written only after a confirmed delete, with the
                        // decoded name as its description.
                        await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.CommonScreenId.Master.CityMaster, "Delete", 0, Name, 3, 2023, false, false);

                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    case -101:
                        TempData["ErrorMessage"] = "Referred Record cannot be Deleted";
                        break;

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return RedirectToPage("./Update", "", new { cityid = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
        }
        public async Task getControlsValue(int cityid)
        {
            // Returns null when the city is not found for the session's organisation; the form
            // then keeps its defaults and an error is shown.
            var citydata = await CityDBObject.CityExists(SessionHelper.SecuritySession.UserProfile.OrgId, cityid);
            if (citydata != null)
            {
                Title = citydata.Title;
                CityId = citydata.Id;
                CountryId = citydata.CountryId;
                // States are loaded for the city's country before StateId is set, so the saved
                // state is among the dropdown items.
                StateList = await _CityMasterCommon.LoadStatesByCountyId(CountryId);
                StateId = citydata.StateId;
                IsObsolete = citydata.IsObsolete;
            }
            else
            {
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        private async Task<int> ModifyCityMaster(string cityid)
        {
            // The id that is saved comes from the decoded route value, while the referral check
            // below uses the posted CityId.
            cityid = LordeFen.Core.Common.Common.Decode(cityid);
            LordeFen.Core.Application.MasterBE.CityMaster citydata = new LordeFen.Core.Application.MasterBE.CityMaster();
            citydata.Title = Title;
            // A positive id sends CreateOrUpdateCity down its modify branch.
            citydata.Id = Convert.ToInt32(cityid);
            citydata.StateId = StateId;
            citydata.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
            citydata.IsObsolete = IsObsolete;
            citydata.CountryId = CountryId;
            bool IsReferded = false;
            // Only a switch to obsolete needs the referral check; saving an active city skips it.
            if (IsObsolete == true)
            {
                IsReferded = await IsReferedInTransaction(Convert.ToInt32(CityId));
                if (IsReferded)
                {
                    TempData["ErrorMessage"] = "Referred Record cannot be InActive";
                    // The fields are reloaded before returning 0, and the caller then redirects
                    // back to this city with the error.
                    await getControlsValue(CityId);
                    return 0;
                }

            }
            IDictionary<string, string>? returnvalue = null;
            returnvalue = await _CityMasterCommon.CreateOrUpdateCity(citydata);
            if (returnvalue is not null)
            {
                // Maps the save result to the caller's 1 or 0: Id "1" puts the success text in
                // Message, and Id "2" puts the failure text in ErrorMessage.
                if (returnvalue["Id"].ToString() == "1")
                {
                    TempData["Message"] = returnvalue["Tempvalue"].ToString();
                    return 1;//For MultiAdd purpose
                }
                if (returnvalue["Id"].ToString() == "2")
                {
                    TempData["ErrorMessage"] = returnvalue["Tempvalue"].ToString();
                    return 0;
                }

            }
            TempData["ErrorMessage"] = "Error in Updation";
            return 0;

        }
        /// <summary>
        /// Asks CommonUtilityDB whether the tCityMaster row with this id, within the session's
        /// organisation, is referenced; ModifyCityMaster treats true as a reason to refuse
        /// deactivation.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB commonDB = new CommonUtilityDB(strConnectionString);
            CommonUtility clCommonUtility = new CommonUtility();
            clCommonUtility.TableEnumValue = TableEnum.tCityMaster;
            clCommonUtility.IsScreenNameReturn = false;
            clCommonUtility.TableRowId = Convert.ToInt32(tableRowId);
            clCommonUtility.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
            bool result = await commonDB.CheckForReferalIntigrity(clCommonUtility);
            return result;
        }
    }
}
