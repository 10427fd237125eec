/*
 * Drives the edit page for a single store location. GET decodes the Id, loads the location
 * dropdown and copies the matching record into bound properties, with the times as 12-hour
 * strings. POST rebuilds a StoreLocation from the posted fields and checks that the end time is
 * not before the start time. It also checks that a location being made obsolete is not referenced
 * elsewhere, then saves and reports the outcome through TempData. Delete repeats the reference
 * check before removing the row, and a successful save or delete clears four cached location lists
 * and writes an audit entry.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using Serilog;
using System.ComponentModel.DataAnnotations;
using Configuration = Microsoft.Extensions.Configuration.IConfiguration;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Framework.UtilityBE;
using Microsoft.Azure.Storage;
using LazyCache;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StoreLocationMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each access creates a new StoreLocationMasterDB, so getControlsValue and
        /// ModifySubLocationMaster do not share an instance.
        /// </summary>
        public StoreLocationMasterDB StoreLocationMasterDBObject { get { return new StoreLocationMasterDB(strConnectionString); } }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        public bool EnableEdit { get; set; }
        public bool EnableDelete { get; set; }
        [BindProperty]
        public List<SelectListItem>? LocationList { get; set; }
        [BindProperty]
        public int StoreLocationId { get; set; }
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public string LocationName { get; set; }
        [BindProperty]
        public string OPDStartTime { get; set; }
        [BindProperty]
        public string OPDEndTime { get; set; }
        [BindProperty]
        public List<SelectListItem>? _LocationList { get; set; }
        [BindProperty]
        public string Message { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public bool IsActiveHealth { get; set; }
        [BindProperty]
        public bool IsOPDSetup { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Configuration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(MaterialManagementScreenId.InventoryPlanning.StoreLocationMaster, strConnectionString);
            GetPermission();

            // The navigation id is carried into every redirect back to Index or Update. A missing
            // query value becomes 0.
            hdnNavId = Convert.ToInt32((string?)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        }
        private CommonStoreLocationMaster CommonObj { get { return new CommonStoreLocationMaster(strConnectionString); } }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.InventoryManagement.StoreLocationMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.InventoryManagement.StoreLocationMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.InventoryManagement.StoreLocationMaster, PermissionType.Delete);

        }
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The incoming Id is encoded and must be decoded before Convert.ToInt32. A value
                // that fails to decode or parse lands in the catch, which redirects to Index with
                // an error message.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                await LoadLocationMaster();
                await getControlsValue(Convert.ToInt32(Id));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index", new { hdnNavId });
            }
            return Page();
        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // The result code is kept but not branched on. ModifySubLocationMaster has already
                // put the outcome in TempData, and both paths re-render the page rather than
                // redirecting.
                long errorCode = await ModifySubLocationMaster();
                // The dropdown is reloaded after the save. For codes of 0 and above, ClearUI has
                // already loaded it once.
                await LoadLocationMaster();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            try
            {
                IAppCache cache = new CachingService();
                Id = LordeFen.Core.Common.Common.Decode(Id);
                CommonUtilityDB CommonUtilityClient = new CommonUtilityDB(strConnectionString);
                long errorCode = 0;
                bool _IsReferredInTransaction = false;

                // The reference check runs before any deletion. A referenced row gets an error
                // message and a redirect back to its own Update page with the Id re-encoded, and
                // the delete is skipped.
                _IsReferredInTransaction = await IsReferedInTransaction(Convert.ToInt32(Id));
                if (_IsReferredInTransaction)
                {
                    TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                    await LoadLocationMaster();
                    return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId });
                }
                // The DeleteRecord result is read as follows: -101 and 0 both show the generic
                // error, 1 means deleted, and any other value falls through with no message.
                errorCode = await CommonUtilityClient.DeleteRecord(SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id), "sIp.tStoreLocationMaster");
                if (errorCode == -101)
                {
                    TempData["ErrorMessage"] = "Error on loading data";
                }
                else if (errorCode == 0)
                {
                    TempData["ErrorMessage"] = "Error on loading data";
                }
                else if (errorCode == 1)
                {
                    // The cached lists are cleared only after a confirmed delete. These keys,
                    // built from OrgId, UserId and LocationId, must match the keys the lists were
                    // stored under, or stale lists remain. The same four keys are cleared after an
                    // update.
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.UserId.ToString() + "_LoadLocationDropDownListsNg");
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.UserId.ToString() + "_LoadLocationDataSetNg");
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_GetSubLocationListNg");
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_" + SecuritySession.UserProfile.UserId.ToString() + "_LoadDropDownsLocationMaster");
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 71, "Delete", 0, "Id=" + Id, 3, 2023);
                    TempData["Message"] = "Record Deleted";

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Success and failure both redirect to Update with the Id encoded again, so refreshing
            // the browser reloads the page instead of resubmitting the delete.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId });

        }
        #region Getting Controls Values
        public async Task getControlsValue(int Id)
        {
            StoreLocation objStoreLocation = new StoreLocation();
            objStoreLocation.StoreLocationId = Id;
            objStoreLocation.OrgId = (int)short.Parse(SecuritySession.UserProfile.OrgId.ToString());
            // The filter carries only StoreLocationId and OrgId. The returned list is then
            // narrowed to this Id with SingleOrDefault, which throws if several rows share it and
            // yields null if none match.
            List<StoreLocation> _StoreLocationData = await StoreLocationMasterDBObject.GetStoreLocationList(objStoreLocation, true);
            if (_StoreLocationData != null)
            {
                objStoreLocation = _StoreLocationData.SingleOrDefault(x => x.StoreLocationId == Id);
                if (objStoreLocation != null)
                {
                    StoreLocationId = objStoreLocation.StoreLocationId;
                    Code = objStoreLocation.Code;
                    Title = objStoreLocation.Title;
                    LocationId = objStoreLocation.LocationId;
                    // Times are shown in 12-hour form: 14:30 becomes "02:30 PM", which is the form
                    // ModifySubLocationMaster parses back.
                    OPDStartTime = objStoreLocation.FromTime.ToString("hh:mm tt");
                    OPDEndTime = objStoreLocation.ToTime.ToString("hh:mm tt");
                    IsObsolete = objStoreLocation.IsObsolete;
                    IsActiveHealth = objStoreLocation.IsActiveHealth;
                    IsOPDSetup = objStoreLocation.IsOPDSetup;
                }
            }
            else
            {
                // Only a null list produces this message. An empty list, or one without the Id,
                // leaves the fields at their defaults with no message.
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        #endregion
        #region +++++++++++++++Update+++++++++++++++
        private async Task<long> ModifySubLocationMaster()
        {
            IAppCache cache = new CachingService();
            StoreLocation _StoreLocationData = new StoreLocation();
            _StoreLocationData.StoreLocationId = StoreLocationId;
            _StoreLocationData.Code = Code;
            _StoreLocationData.Title = Title;
            _StoreLocationData.LocationId = LocationId;
            _StoreLocationData.IsObsolete = IsObsolete;
            // The posted time keeps only its time of day: "02:30 PM" parses to today at 14:30, is
            // reformatted to "01-01-0001 02:30 PM" and parsed again as 0001-01-01 14:30. Day and
            // month are both 01, so either date order reads the same. A blank or malformed time
            // throws here, and OnPost's catch handles it.
            _StoreLocationData.FromTime = Convert.ToDateTime(Convert.ToDateTime(OPDStartTime).ToString("01-01-0001 hh:mm tt"));
            _StoreLocationData.ToTime = Convert.ToDateTime(Convert.ToDateTime(OPDEndTime).ToString("01-01-0001 hh:mm tt"));
            _StoreLocationData.OrgId = SecuritySession.UserProfile.OrgId;
            _StoreLocationData.CreatedUserId = SecuritySession.UserProfile.UserId;
            _StoreLocationData.IsActiveHealth = IsActiveHealth;
            _StoreLocationData.IsOPDSetup = IsOPDSetup;
            // Equal times pass the check. Only an end earlier than the start, such as start "09:00
            // AM" and end "08:00 AM", returns -105, and nothing is saved.
            if (Convert.ToDateTime(OPDEndTime) < Convert.ToDateTime(OPDStartTime))
            {
                TempData["ErrorMessage"] = "End Time must be bigger than Start Time";
                return -105;
            }

            bool _IsReferredInTransaction = false;
            // The reference check applies only when the record is being marked obsolete. Its -101
            // shares its value with the duplicate-code result below, but the TempData text
            // differs.
            if (IsObsolete == true)
            {
                _IsReferredInTransaction = await IsReferedInTransaction(Convert.ToInt32(StoreLocationId));
                if (_IsReferredInTransaction)
                {
                    TempData["ErrorMessage"] = "Referred record can not be InActive";
                    return -101;
                }
            }

            // The result is read as follows: 1 or more is success, -101 is a duplicate code, -102
            // is a duplicate name, and any other value shows the generic update error.
            long errorCode = await StoreLocationMasterDBObject.UpdateStoreLocation(_StoreLocationData);


            if (errorCode >= 1)
            {
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.UserId.ToString() + "_LoadLocationDropDownListsNg");
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.UserId.ToString() + "_LoadLocationDataSetNg");
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_GetSubLocationListNg");
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_" + SecuritySession.UserProfile.UserId.ToString() + "_LoadDropDownsLocationMaster");
                // The audit entry is written only on success and records the saved Code with the
                // session identity.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 71, "Update", 0, "Code =" + Code, 3, 2023);
                TempData["Message"] = "Update Successfully";
            }
            else if (errorCode == -101)
            {
                TempData["ErrorMessage"] = "Code Already Exists";
            }
            else if (errorCode == -102)
            {
                TempData["ErrorMessage"] = "Name Already Exists";
            }
            else
            {
                TempData["ErrorMessage"] = "Error in Updation";
            }

            // Codes of 0 and above blank Code and Title and reload the dropdown. Negative codes
            // keep the posted values on the form so they can be corrected.
            if (errorCode >= 0)
            {
                await ClearUI();
            }

            return errorCode;
        }
        #endregion
        #region +++++++++++++++Helper Method+++++++++++++++
        private async Task ClearUI()
        {
            Code = "";
            Title = "";
            await LoadLocationMaster();
        }

        #region Method to Load StoreLocation Master LOV
        private async Task LoadLocationMaster()
        {
            _LocationList = await CommonObj.LoadLocationMaster();
        }
        #endregion

        #region Method to Check Referencial Integrity
        /// <summary>
        /// Builds a CommonUtility request for the store location table and the given row and lets
        /// CheckForReferalIntigrity report whether the row is referenced. A true result blocks both
        /// marking the record obsolete and deleting it.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB CommonUtilityClientNg = new CommonUtilityDB(strConnectionString);
            CommonUtility cuObject = new CommonUtility();
            cuObject.TableEnumValue = TableEnum.Ip_StoreLocationMaster;
            cuObject.IsScreenNameReturn = false;
            cuObject.TableRowId = (long)Convert.ToInt32(tableRowId);
            return await CommonUtilityClientNg.CheckForReferalIntigrity(cuObject);
        }
        #endregion
        #endregion
    }


}
