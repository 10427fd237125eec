/*
 * Serves the edit page for one sub-location record, reached with an encoded Id. OnGet decodes the
 * Id, loads the record through AssignValuesToControls and fills the form, keeping the loaded name
 * and times in the old* fields. OnPost refuses to mark a record obsolete while other data refers
 * to it, then saves through CreateOrUpdateStoreLocation and redirects to Create with a TempData
 * message. OnPostDelete removes the record through CommonUtilityDB unless its id is at or below an
 * organization-based floor, returning to Create on success and to this page otherwise. Edit and
 * delete flags are worked out once, in the constructor.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.CreateStoreLocationMaster
{
    [AllowAnonymous]
    [URLDecryption]
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string? ScreenName { get; set; }

        /// <summary>
        /// Set only by GetPermission; they stay false unless the session user passes its check.
        /// </summary>
        [BindProperty]
        public bool AllowEdit { get; set; }
        [BindProperty]
        public bool AllowDelete { get; set; }
        [BindProperty]
        public string? lblCode { get; set; }
        [BindProperty]
        public string? lblDisplayTitle { get; set; }
        [BindProperty]
        public string? lblOrgName { get; set; }
        [BindProperty]
        public string? IdHiddenField { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlLocation { get; set; }
        [BindProperty]
        public string? Code { get; set; }
        /// <summary>
        /// oldName, oldTimeFrom and oldTimeTo keep the values loaded on GET, so they return with
        /// the post alongside the edited ones.
        /// </summary>
        [BindProperty]
        public string? oldName { get; set; }
        [BindProperty]
        public string? Name { get; set; }
        [BindProperty]
        public string? TimeFrom { get; set; }
        [BindProperty]
        public string? TimeTo { get; set; }

        [BindProperty]
        public string? oldTimeFrom { get; set; }
        [BindProperty]
        public string? oldTimeTo { get; set; }

        /// <summary>
        /// Bound from the form; true triggers the reference check in OnPost before any save.
        /// </summary>
        [BindProperty]
        public bool IsObsolete { get; set; }
        /// <summary>
        /// Each of these helpers builds a new data-access object per access from
        /// strConnectionString.
        /// </summary>
        private StoreLocationMasterDB MasterServiceClient
        {
            get { return new StoreLocationMasterDB(strConnectionString); }
        }
        private CommonUtilityDB CommonUtilityServiceClient
        {
            get { return new CommonUtilityDB(strConnectionString); }
        }
        public StoreLocationMasterCommon _CommonObj
        {
            get { return new StoreLocationMasterCommon(strConnectionString); }


        }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString,
                IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base((IHttpContextAccessor)httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Runs before strConnectionString is set, and reads only the session profile.
                GetPermission();
                strConnectionString = getconnectionstring(configuration);
                ScreenName = "Sub Location Master";

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            // Permissions are only looked up for the user with id 1 whose DisplayTitle is
            // SysSuperAdmin; for every other user AllowEdit and AllowDelete keep their false
            // default.
            if (LordeFen.SessionHelper.SecuritySession.UserProfile.UserId == 1 && LordeFen.SessionHelper.SecuritySession.UserProfile.DisplayTitle == "SysSuperAdmin")
            {
                AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(true, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Update);
                AllowDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(true, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Delete);
            }
        }
        public async Task OnGet(string Id)
        {
            try
            {
                // The incoming value is decoded before use. A result that is not a number makes
                // int.Parse throw, and the catch logs it, leaving an empty form.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                // Zero or negative ids load nothing and set no message.
                if (int.Parse(Id) > 0)
                {
                    if (LordeFen.Core.Common.Common.CheckNullString(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId) != "" && (LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != ""))
                    {
                        lblCode = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
                        lblDisplayTitle = _httpContextAccessor.HttpContext.Session.GetString("DisplayTitle");
                        lblOrgName = _httpContextAccessor.HttpContext.Session.GetString("DisplayTitle");

                        ddlLocation = await _CommonObj.BindLocationDropDown();
                        // Defaults that AssignValuesToControls overwrites when the record is
                        // found, so they only show if the lookup returns no rows.
                        TimeFrom = "10:00";
                        TimeTo = "18:00";
                        int StoreLocationId = int.Parse(Id);

                        await AssignValuesToControls(StoreLocationId);
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Please configure organization";
                    }

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        private async Task AssignValuesToControls(int StoreLocationId)
        {
            StoreLocation StoreLocationData = new StoreLocation();
            StoreLocationData.StoreLocationId = StoreLocationId;
            StoreLocationData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            // Looks up by id and organization; only the first returned row is used.
            List<StoreLocation> lstStoreLocation = await MasterServiceClient.GetStoreLocationList(StoreLocationData, false);

            if (lstStoreLocation.Count >= 1)
            {
                // The hidden field takes the stored id, which makes the later save take the update
                // branch.
                IdHiddenField = lstStoreLocation[0].StoreLocationId.ToString();

                Code = lstStoreLocation[0].Code;
                oldName = lstStoreLocation[0].Title;
                Name = lstStoreLocation[0].Title;

                IsObsolete = lstStoreLocation[0].IsObsolete;

                LocationId = lstStoreLocation[0].LocationId;
                string HoursFrom;
                // Hours and minutes are padded to two digits for the time inputs, e.g. 9:05
                // becomes 09:05 and midnight becomes 00:00.
                if (lstStoreLocation[0].FromTime.Hour == 0)
                {
                    HoursFrom = "00";

                }
                else
                {
                    HoursFrom = lstStoreLocation[0].FromTime.Hour.ToString("00");
                }
                string MinutesFrom = lstStoreLocation[0].FromTime.Minute.ToString("00");
                TimeFrom = HoursFrom + ":" + MinutesFrom;
                string HoursTo;
                if (lstStoreLocation[0].ToTime.Hour == 0)
                {
                    HoursTo = "00";

                }
                else
                {
                    HoursTo = lstStoreLocation[0].ToTime.Hour.ToString("00");
                }
                string MinutesTo = lstStoreLocation[0].ToTime.Minute.ToString("00");
                TimeTo = HoursTo + ":" + MinutesTo;
                // Copies of the loaded window, posted back with the form.
                oldTimeFrom = TimeFrom;
                oldTimeTo = TimeTo;

            }


        }
        public async Task<IActionResult> OnPost()
        {
            if (LordeFen.Core.Common.Common.CheckNullString(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId) == "")
            {
                TempData["ErrorMessage"] = "Please configure organization";
                return Page();
            }
            // Before a record is marked obsolete, CheckForReferalIntigrity is asked about this row
            // of the store location table. A true answer stops the post with a message and nothing
            // is saved.
            if (IsObsolete == true)
            {

                CommonUtility commonutility = new CommonUtility();

                commonutility.TableEnumValue = LordeFen.Core.Framework.DatabaseBE.TableEnum.Ip_StoreLocationMaster;
                commonutility.IsScreenNameReturn = false;
                // Convert.ToInt32 gives 0 for a null hidden field and throws on text that is not a
                // number.
                commonutility.TableRowId = Convert.ToInt32(IdHiddenField);
                CommonUtilityDB CommonUtilityServiceClient = new CommonUtilityDB(strConnectionString);

                if (await CommonUtilityServiceClient.CheckForReferalIntigrity(commonutility))
                {
                    TempData["ErrorMessage"] = "Record referred can not be Inactive";
                    return Page();
                }
            }
            // Same save path as the create page, then a 301 redirect to Create, where TempData
            // carries the outcome.
            await CreateOrUpdateStoreLocation();
            ddlLocation = await _CommonObj.BindLocationDropDown();
            return RedirectPermanent("Create");
        }

        /// <summary>
        /// Same validation and result handling as on the create page, except that the posted
        /// IsObsolete flag is stored rather than always false.
        /// </summary>
        private async Task CreateOrUpdateStoreLocation()
        {
            if (string.IsNullOrEmpty(Name))
            {
                TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(
                                              GlobalizationManager.MessageResourceManager, "COM_0128");


                return;

            }
            if (LocationId == 0)
            {
                TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(
                                              GlobalizationManager.MessageResourceManager, "COM_0129");


                return;
            }

            // Each posted time is parsed onto today's date and rebuilt from hour, minute and
            // second, so only the time of day is carried into FromTime and ToTime.
            DateTime StartTime = Convert.ToDateTime(TimeFrom);
            DateTime FromTime = DateTime.Parse(string.Format("{0}:{1}:{2}", StartTime.Hour, StartTime.Minute, StartTime.Second));
            DateTime EndTime = Convert.ToDateTime(TimeTo);
            DateTime ToTime = DateTime.Parse(string.Format("{0}:{1}:{2}", EndTime.Hour, EndTime.Minute, EndTime.Second));
            TimeSpan check = FromTime.Subtract(ToTime);

            StoreLocation StoreLocationData = new StoreLocation();
            // A null Code becomes an empty string before trimming.
            StoreLocationData.Code = (Code ?? string.Empty).Trim();
            StoreLocationData.Title = Name.Trim();

            StoreLocationData.IsObsolete = IsObsolete;

            StoreLocationData.CreatedUserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
            StoreLocationData.LocationId = LocationId;
            StoreLocationData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            StoreLocationData.IsActiveHealth = true;
            int HoursFrom = FromTime.Hour;
            int MinutesFrom = FromTime.Minute;
            // Stored with today's date and zero seconds, e.g. 14:30 becomes today 14:30:00.
            StoreLocationData.FromTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, HoursFrom, MinutesFrom, 0);

            int HoursTo = ToTime.Hour;
            int MinutesTo = ToTime.Minute;
            StoreLocationData.ToTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, HoursTo, MinutesTo, 0);

            // Filled by AssignValuesToControls, so an edited record goes to UpdateStoreLocation;
            // an empty field falls back to creating a new record.
            if (!string.IsNullOrEmpty(IdHiddenField))
            {
                StoreLocationData.StoreLocationId = Convert.ToInt32(IdHiddenField);
            }

            long Result = 0;
            if (StoreLocationData.StoreLocationId == 0)
            {
                Result = await MasterServiceClient.CreateStoreLocation(StoreLocationData);
            }
            else
            {
                Result = await MasterServiceClient.UpdateStoreLocation(StoreLocationData);

            }
            // 1 or more means saved. -101 means a duplicate code, and -100 or -102 a duplicate
            // name. Other values give the generic failure message for create or update.
            if (Result >= 1)
            {
                if (StoreLocationData.StoreLocationId == 0)
                {
                    TempData["Message"] = GlobalizationManager.GetStringValue(
                                                GlobalizationManager.MessageResourceManager, "COM_0101");
                }
                else
                {
                    TempData["Message"] = GlobalizationManager.GetStringValue(
                                                 GlobalizationManager.MessageResourceManager, "COM_0102");
                }

            }
            else if (Result == -101)
            {
                TempData["ErrorMessage"] = "Code Already Exists";

            }
            else
              if ((Result == -100) || (Result == -102))
            {
                TempData["ErrorMessage"] = "Name Already Exists";
            }

            else if (StoreLocationData.StoreLocationId == 0)
            {
                TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(
                                              GlobalizationManager.MessageResourceManager, "COM_0105");
            }
            else
            {
                TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(
                                            GlobalizationManager.MessageResourceManager, "COM_0106");

            }


        }
        /// <summary>
        /// The posted Id arrives encoded like the value on GET and is decoded before the checks.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            Id = LordeFen.Core.Common.Common.Decode(Id);
            try
            {
                int DeleteResult = 0;
                // GetIntIdForOrg gives a floor computed from the session organization id and 100.
                // Only ids above it are deleted; lower ones get the system-configured message and
                // DeleteResult stays 0.
                if (int.Parse(Id) > LordeFen.Core.IdHelper.GetIntIdForOrg(int.Parse(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), 100))
                {
                    if (!string.IsNullOrEmpty(Id) && int.Parse(Id) > 0)
                    {
                        // The table name is passed as a string to the shared delete routine.
                        DeleteResult = await CommonUtilityServiceClient.DeleteRecord(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, int.Parse(Id), "sIp.tStoreLocationMaster");
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "System configured can not be deleted !";
                }
                // -101 gives a specific message. Of the other values, 1 redirects to Create, 0
                // sets an error, and anything else falls through with no message.
                if (DeleteResult == -101)
                {
                    TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(
                                   GlobalizationManager.MessageResourceManager, "COM_0104");
                }
                else
                    switch (DeleteResult)
                    {
                        case 0:
                            TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(
                                            GlobalizationManager.MessageResourceManager, "COM_0108");



                            break;

                        case 1:
                            TempData["Message"] = GlobalizationManager.GetStringValue(
                                            GlobalizationManager.MessageResourceManager, "COM_0103");
                            // A successful delete leaves this page, since the record no longer
                            // exists.
                            return RedirectToPage("./Create");


                    }
            }

            catch (Exception ex)
            {
                // A failure such as an Id that does not parse is logged and reported, and the user
                // comes back to this page.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // The decoded Id is encoded again so the Update page can decode it on the next GET.
            return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(Id) });
        }


    }




}
