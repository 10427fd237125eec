/*
 * Handles editing or deleting one location, chosen by an encoded id in the query string. The
 * constructor sets edit and delete permissions and the same licence-and-limit flag as the create
 * page, using the shared CreateLocationMasterCommon helper. GET decodes the id, loads the record
 * and its states, and fills the form. POST rechecks permission, validation and, when the flag is
 * on, the limit; it refuses to mark a referenced record obsolete, then updates and maps the result
 * code to messages. Both the update and delete handlers end in redirects: to the create page on
 * success, or back to this page with the id encoded again.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using Microsoft.IdentityModel.Tokens;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using LordeFen.Core.Framework.DatabaseBE;

namespace LordeFen.Web.Pages.Pages.Common.Master.CreateLocationMaster
{
    using Common = LordeFen.Core.Common.Common;

    /// <summary>
    /// Each request gets its own instance, so AllowEdit, AllowDelete and IsLicencedLocation are
    /// computed again before every handler.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = "Create Location Master";
                GetPermission();
                // IsLicencedLocation ends true only when the system flag is true and the limit
                // check returns "-104"; with the flag off, the limit never blocks an update.
                IsLicencedLocation = _CreateLocationMasterCommon.GetLicensedLocation().Result;
                LocationMasterDB LocationMasterServiceClient = new LocationMasterDB(strConnectionString);
                var Result = LocationMasterServiceClient.CheckLocationMasterLimit(SecuritySession.UserProfile.OrgId).Result;
                if (Result == "-104" && IsLicencedLocation == true)
                {
                    IsLicencedLocation = true;
                }
                else
                {
                    IsLicencedLocation = false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            try
            {
                // Only user id 1 with display title SysSuperAdmin can receive edit and delete
                // permission; this page has no create flag.
                if (SecuritySession.UserProfile.UserId == 1 && SecuritySession.UserProfile.DisplayTitle == "SysSuperAdmin")
                {
                    AllowEdit = SecurityHelper.IsTaskPermissionAllowed(true, PermissionType.Update);
                    AllowDelete = SecurityHelper.IsTaskPermissionAllowed(true, PermissionType.Delete);
                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;
        [BindProperty]
        public string DisplayTitle { get; set; }

        [Required]
        [BindProperty]
        public string Code { get; set; }
        [Required]
        [BindProperty]
        public string Name { get; set; }

        /// <summary>
        /// Id is a string. OnGet fills it from the loaded record's id, and OnPost converts it with
        /// CheckNullInt and Convert.ToInt32, where non-numeric text throws.
        /// </summary>
        [Required]
        [BindProperty]
        public string Id { get; set; }
        public CreateLocationMasterCommon _CreateLocationMasterCommon
        {
            get
            {
                return new CreateLocationMasterCommon(strConnectionString);
            }
        }

        [Required]
        [BindProperty]
        public int StateId { get; set; }
        [Required]
        [BindProperty]
        public List<SelectListItem> StateList { get; set; }

        [Required]
        [BindProperty]
        public int CountryId { get; set; }
        [Required]
        [BindProperty]
        public List<SelectListItem> CountryList { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public bool IsLicencedLocation { get; set; } = false;

        /// <summary>
        /// The id arrives in the form Common.Encode produces, as the redirects in this class build
        /// it, and is decoded before use.
        /// </summary>
        public async Task<IActionResult> OnGet(string CreateLocationMasterid)
        {
            try
            {
                // This check only decides whether the country list loads; the record load below
                // runs either way.
                if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    DisplayTitle = LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle").ToString());
                    CountryList = await _CreateLocationMasterCommon.LoadCountry();
                }
                else
                {
                    TempData["ErrorMessage"] = "Please configure organization";
                }
                CreateLocationMasterid = LordeFen.Core.Common.Common.Decode(CreateLocationMasterid);
                // An empty decoded id skips the load and renders an empty form.
                if (CreateLocationMasterid != "")
                {
                    LocationMasterDB MasterServiceClient = new LocationMasterDB(strConnectionString);
                    LordeFen.Core.Application.MasterBE.LocationMaster CreateLocationMasterInfo = new LordeFen.Core.Application.MasterBE.LocationMaster();
                    // Int32.Parse throws on non-numeric text. If no row matches, FirstOrDefault
                    // gives null and the property reads below throw. Both cases land in the catch,
                    // which redirects to the index page with Record Not Found.
                    CreateLocationMasterInfo.Id = Int32.Parse(CreateLocationMasterid);
                    CreateLocationMasterInfo.OrgId = Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());
                    var CreateLocationMasterDataList = await MasterServiceClient.GetLocationMasterList(CreateLocationMasterInfo, true);
                    // The limit is checked for the record's organization so the warning below can
                    // show while editing.
                    var Result = await MasterServiceClient.CheckLocationMasterLimit(CreateLocationMasterInfo.OrgId);
                    CreateLocationMasterInfo = CreateLocationMasterDataList.FirstOrDefault();
                    Code = CreateLocationMasterInfo.Code;
                    Name = CreateLocationMasterInfo.Title;
                    Id = CreateLocationMasterInfo.Id.ToString();
                    CountryId = CreateLocationMasterInfo.CountryId;
                    // States are loaded for the saved country before StateId is set, so the state
                    // dropdown can show the stored state.
                    StateList = await _CreateLocationMasterCommon.LoadStatesByCountyId(CountryId);
                    StateId = CreateLocationMasterInfo.StateId;
                    IsObsolete = CreateLocationMasterInfo.IsObsolete;
                    // The current code is put in TempData for the next request.
                    TempData["Code"] = Code;
                    // The null test stops this warning from replacing one already carried in
                    // TempData, such as one set before a redirect from a POST.
                    if (Result == "-104" && TempData["WarningMessage"] == null)
                    {
                        TempData["WarningTitle"] = "Warning !";
                        TempData["WarningMessage"] = "Your extra location limit has been exceeded please contact your Administrator";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./index");
            }
            return Page();
        }
        /// <summary>
        /// A GET with handler=State reaches this handler; it returns the country's states as JSON
        /// for the state dropdown.
        /// </summary>
        public async Task<JsonResult> OnGetState(int countryId)
        {
            StateList = await _CreateLocationMasterCommon.LoadStatesByCountyId(countryId);
            return new JsonResult(StateList);
        }
        /// <summary>
        /// Delete handler. Its int Id parameter hides the string Id property, so the id comes from
        /// the request value bound to this parameter.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(int Id)
        {
            try
            {
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "You do not have permission to delete";
                    return RedirectToPage("./Update", "", new { CreateLocationMasterid = Common.Encode(Id.ToString()) });
                }
                CommonUtilityDB CommonUtilityDBObj = new CommonUtilityDB(strConnectionString);
                var result = 0;
                // DeleteRecord receives the organization, the row id and the table name. Result
                // -101 means the row is referenced and is kept, 0 is a failure, and 1 is success,
                // which redirects to the create page. Any other value sets no message and falls
                // through to the redirect back to this page.
                result = await CommonUtilityDBObj.DeleteRecord(SecuritySession.UserProfile.OrgId, Id, "sCommon.tLocationMaster");
                if (result == -101)
                {
                    TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                }
                else
                {
                    switch (result)
                    {
                        case 0:
                            TempData["ErrorMessage"] = "Error on Deletion";
                            break;
                        case 1:
                            TempData["Message"] = "Deleted Successfully";
                            return RedirectToPage("./Create");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Deletion data";
            }
            // Failed or refused deletes return to this page with the id encoded again so OnGet can
            // decode it.
            return RedirectToPage("./Update", "", new { CreateLocationMasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
        }

        public async Task<IActionResult> OnPost()
        {
            // Permission and validation failures redirect instead of redisplaying, so the form
            // reloads from the database and the user's edits are not kept.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to update";
                return RedirectToPage("./Update", new { CreateLocationMasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return RedirectToPage("./Update", new { CreateLocationMasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()) });

            }
            try
            {
                // With the licence flag on, an update is refused while the limit check answers
                // "-104". The flag comes from the constructor or from the posted form value.
                if (IsLicencedLocation == true)
                {
                    LocationMasterDB LocationMasterServiceClient = new LocationMasterDB(strConnectionString);
                    var Result = await LocationMasterServiceClient.CheckLocationMasterLimit(SecuritySession.UserProfile.OrgId);
                    if (Result == "-104")
                    {
                        TempData["WarningTitle"] = "Warning !";
                        TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
                        return RedirectToPage("./Update", "", new { CreateLocationMasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
                    }

                }
                if (ModelState.IsValid)
                {
                    LordeFen.Core.Application.MasterBE.LocationMaster LocationMasterObj = new LordeFen.Core.Application.MasterBE.LocationMaster();
                    LocationMasterObj.Code = LordeFen.Core.Common.Common.CheckNullString(Code);
                    LocationMasterObj.Title = LordeFen.Core.Common.Common.CheckNullString(Name);
                    LocationMasterObj.IsActiveHealth = true;
                    LocationMasterObj.IsObsolete = IsObsolete;
                    LocationMasterObj.CreatedUserId = SecuritySession.UserProfile.UserId;
                    LocationMasterObj.UpdatedUserId = SecuritySession.UserProfile.UserId;
                    LocationMasterObj.CountryId = LordeFen.Core.Common.Common.CheckNullInt(CountryId);
                    LocationMasterObj.StateId = LordeFen.Core.Common.Common.CheckNullInt(StateId);
                    LocationMasterObj.OrgId = Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());
                    // The row named by the posted Id is the one UpdateLocationMaster changes; the
                    // creating user is set to the session user as well.
                    LocationMasterObj.Id = LordeFen.Core.Common.Common.CheckNullInt(Id);
                    int result = 0;
                    LocationMasterDB LocationMasterServiceClient = new LocationMasterDB(strConnectionString);
                    bool am = false;
                    // A record can be marked obsolete only when IsReferedInTransaction reports no
                    // references; with IsObsolete false the update runs without that check.
                    if (IsObsolete == true)
                    {
                        am = await IsReferedInTransaction(Convert.ToInt32(Id));
                        if (!am)
                        {
                            result = await LocationMasterServiceClient.UpdateLocationMaster(LocationMasterObj);
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Referred record can not be InActive";
                            return RedirectToPage("./Update", "", new { CreateLocationMasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
                        }
                    }
                    else
                    {
                        result = await LocationMasterServiceClient.UpdateLocationMaster(LocationMasterObj);
                    }
                    // On success the limit is checked again, so an update that leaves the
                    // organization at "-104" still redirects, but with a warning under a success
                    // title. -100 and -103 mean a duplicate name, -102 a duplicate code, and
                    // anything else a general error; those fall through to the redirect back here.
                    if (result == 1)
                    {
                        var Result = await LocationMasterServiceClient.CheckLocationMasterLimit(SecuritySession.UserProfile.OrgId);
                        if (Result == "-104")
                        {
                            TempData["WarningTitle"] = "Updated SuccessFully !";
                            TempData["WarningMessage"] = "Your extra location limit has been exceeded please contact your Administrator";
                        }
                        else
                        {
                            TempData["Message"] = "Updated SuccessFully";
                        }
                        return RedirectToPage("./Create");
                    }
                    else if (result == -100 || result == -103)
                    {
                        TempData["ErrorMessage"] = "Name already exist";
                    }
                    else if (result == -102)
                    {
                        TempData["ErrorMessage"] = "Code Already Exists";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error On updation";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Updation";
            }
            // Every path that does not succeed, including exceptions, returns to this page with
            // the id encoded again.
            return RedirectToPage("./Update", "", new { CreateLocationMasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
        }
        /// <summary>
        /// Asks CheckForReferalIntigrity whether this location row is referenced, passing the
        /// location master table enum and the row id with no screen name requested; true means the
        /// row is referenced.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB CommonUtilityDBObj = new CommonUtilityDB(strConnectionString);
            CommonUtility Common_Obj = new CommonUtility();
            Common_Obj.TableEnumValue = TableEnum.TableEnumValue_Master_tLocationMaster;
            Common_Obj.IsScreenNameReturn = false;
            Common_Obj.TableRowId = Convert.ToInt32(tableRowId);
            bool IsReferedInTransaction;
            IsReferedInTransaction = await CommonUtilityDBObj.CheckForReferalIntigrity(Common_Obj);
            return IsReferedInTransaction;
        }
    }
}
