/*
 * Edits or deletes one ambulance record. OnGet decodes the encoded Id from the link, loads that
 * record through the same list query the index page uses, and copies its fields into the bound
 * properties, including the Id into IdHiddenField. OnPost validates and checks the edit
 * permission, then CreateOrUpdateAmbulance sends an entity carrying that Id and the obsolete flag
 * through the same CreateAmbulance call the create page uses. When IsObsolete is set, a positive
 * CheckForReferalIntigrity result stops that save. OnPostDelete removes the record by Id through a
 * generic delete, and each successful change writes an audit entry and clears the organisation's
 * cached key.
 */
#region NameSpaces
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Support.Other.AmbulanceLog;
using Serilog;
using System.ComponentModel.DataAnnotations;
#endregion

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceMaster
{
    public class UpdateModel : MasterPageModel
    {
        #region properties
        public readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        #endregion
        #region HtmlElementDeclaration
        [BindProperty]
        public int? hdnNavId { get; set; }
        [BindProperty]
        [Required]
        public string AmbulanceCode { get; set; }
        /// <summary>
        /// Carries the record's Id from OnGet to the posts. A value of 0 or less means no Id is put
        /// on the entity and no delete is attempted.
        /// </summary>
        [BindProperty]
        [Required]
        public long IdHiddenField { get; set; }
        [BindProperty]
        [Required]
        public int Vehicle { get; set; }
        [BindProperty]
        [Required]
        public string TypeOfVehicle { get; set; }
        [BindProperty]
        [Required]
        public string RegistrationNumber { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        public List<SelectListItem>? ddlVehicle { get; set; }
        #endregion
        #region  DataAccessDeclaration
        /// <summary>
        /// A new AmbulanceLogCommon is built on every access from the current connection options
        /// and configuration.
        /// </summary>
        public AmbulanceLogCommon ambulanceLogCommon { get { return new AmbulanceLogCommon(strConnectionString, Configuration); } }
        AmbulanceDB ambulanceDB { get { return new AmbulanceDB(strConnectionString); } }
        CommonUtilityDB commonUtilityDB { get { return new CommonUtilityDB(strConnectionString); } }
        public UpdateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            // The title is looked up with the injected options, while strConnectionString holds
            // the configured ones that data access uses.
            ScreenName = SetScreenTitle(SupportScreenId.Other.AmbulanceMaster, _strConnectionString);
            Configuration = configuration;
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            //Permissions
            var GetPermission = ambulanceLogCommon.GetPermission((int)TaskId.Support.AmbulanceMaster);
            AllowCreate = GetPermission.Item1;
            AllowEdit = GetPermission.Item2;
            AllowDelete = GetPermission.Item3;
        }
        #endregion
        #region Methods
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The Id arrives encoded, as OnPostDelete builds it with Common.Encode. It is
                // decoded before Convert.ToInt32, and a value that fails to decode or convert
                // throws into the catch.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                ddlVehicle = await ambulanceLogCommon.LoadDropDownVehicle();
                var ambulanceMaster = new Core.Business.Support.OtherBE.AmbulanceMaster()
                {
                    Id = Convert.ToInt32(Id),
                    StoreLocationId = SecuritySession.UserProfile.StoreLocationId
                };
                // The list is filtered by Id and store location, and only the first row is used.
                // An empty list throws on index 0, and the catch turns that into a redirect to
                // Index with No Record Found.
                var ambulanceMasterList = await ambulanceDB.GetAmbulanceList(ambulanceMaster);
                IdHiddenField = ambulanceMasterList[0].Id;
               Vehicle = ambulanceMasterList[0].VehicleId;
                AmbulanceCode = Convert.ToString(ambulanceMasterList[0].AmbulanceCode);
                TypeOfVehicle = Convert.ToString(ambulanceMasterList[0].TypeOfVehicle);
                RegistrationNumber = Convert.ToString(ambulanceMasterList[0].RegistrationNo);
                Remark = Convert.ToString(ambulanceMasterList[0].Remark);
                IsObsolete = ambulanceMasterList[0].IsObsolete;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "No Record Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }
        public async Task<IActionResult> OnPost(string Id)
        {
            // The drop-down is loaded first so every re-rendered page has the vehicle options.
            ddlVehicle = await ambulanceLogCommon.LoadDropDownVehicle();
            try
            {
                if (!ModelState.IsValid)
                {
                    TempData["ErrorMessage"] = "Please Fill all Required Field";
                    return Page();
                }
                // The edit permission is checked only after the model passes validation.
                if (!AllowEdit)
                {
                    TempData["ErrorMessage"] = "You do not have permission to update";
                    return Page();
                }
                return await CreateOrUpdateAmbulance();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
        private async Task<IActionResult> CreateOrUpdateAmbulance()
        {
            IAppCache cache = new CachingService();
            // The referral check runs only when the record is being marked obsolete. A true result
            // re-renders the form, and nothing is saved.
            if (IsObsolete)
            {
                var referalObj = new CommonUtility()
                {
                    TableEnumValue = TableEnum.sSupport_tAmbulanceMaster,
                    IsScreenNameReturn = false,
                    TableRowId = Convert.ToInt32(IdHiddenField),
                };
                var referalIntigrity = new CommonUtilityDB(strConnectionString);
                var IsReferedRecord = await referalIntigrity.CheckForReferalIntigrity(referalObj);
                if (IsReferedRecord)
                {
                    TempData["ErrorMessage"] = "Record referred can not be Inactive";
                    return Page();
                }
            }
            // The entity is built the same way as on the create page, including CreatedUserId, and
            // the Id and IsObsolete are added below.
            var ambulanceMaster = new Core.Business.Support.OtherBE.AmbulanceMaster()
            {
                AmbulanceCode = AmbulanceCode,
                TypeOfVehicle = TypeOfVehicle,
                RegistrationNo = RegistrationNumber,
                Remark = Remark,
                CreatedUserId = SecuritySession.UserProfile.UserId,
                UpdatedUserId = SecuritySession.UserProfile.UserId,
                StoreLocationId = SecuritySession.UserProfile.StoreLocationId,
                OrgId = SecuritySession.UserProfile.OrgId
            };
            if (Vehicle > 0)
            {
                ambulanceMaster.VehicleId = Vehicle;
            }
            ;
            // With IdHiddenField at 0 or less, the Id stays unset on the entity.
            if (IdHiddenField > 0)
            {
                ambulanceMaster.Id = IdHiddenField;
            }
            ambulanceMaster.IsObsolete = IsObsolete;
            long result = 0;

            // This is the same CreateAmbulance call used for creation. The entity here carries Id
            // and IsObsolete, and the result codes are read the same way.
            result = await ambulanceDB.CreateAmbulance(ambulanceMaster);
            if (result > 0)
            {
                TempData["Message"] = "Updated Successfully";
                // The condition holds whenever SessionId is not null, so only a null session id
                // skips the audit entry.
                if (!String.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.AmbulanceMaster, "Update", 0, "", 3, 2023, false, false, null);
                }
                var key = SecuritySession.UserProfile.OrgId.ToString() + "_LoadAmbulanceDropDowns";
                cache.Remove(key);
                // On success the user is sent to the Create page, not back to this record.
                return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
            }
            else if (result == -100)
            {
                TempData["ErrorMessage"] = "Name already exist";
            }
            else if (result == -105)
            {
                TempData["ErrorMessage"] = "Duplicate code found";
            }
            else
            {
                TempData["ErrorMessage"] = "Error on updation";
            }
            return Page();
        }
        /// <summary>
        /// The posted Id is stored in IdHiddenField so that every redirect back to Update can
        /// re-encode it.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(int Id)
        {
            IAppCache cache = new CachingService();
            try
            {
                int result = 0;
                IdHiddenField = Id;
                // A user without delete rights is returned to this record's Update page with the
                // message.
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "You do not have permission to delete";
                    return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(IdHiddenField.ToString()), hdnNavId = hdnNavId });
                }
                // For an Id of 0 or less, no delete runs and result stays 0, which is reported as
                // Error on Deletion.
                if (IdHiddenField > 0)
                {
                    // The delete goes through the generic DeleteRecord, passing the session's
                    // OrgId, the Id and the table name.
                    result = await commonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, IdHiddenField, "sSupport.tAmbulanceMaster");
                }

                // Results other than 0, 1 and -101 set no message and fall through to the redirect
                // at the end.
                switch (result)
                {
                    case 0:
                        TempData["ErrorMessage"] = "Error on Deletion";
                        break;
                    case 1:
                        TempData["Message"] = "Deleted Successfully";
                        // Unlike the save paths, this check skips the audit entry for both a null
                        // and an empty SessionId.
                        if (!String.IsNullOrEmpty(Convert.ToString(SecuritySession.UserProfile.SessionId)))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.AmbulanceMaster, "Delete", 0, "", 3, 2023, false, false, null);
                        }
                        var key = SecuritySession.UserProfile.OrgId.ToString() + "_LoadAmbulanceDropDowns";
                        cache.Remove(key);
                        return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
                    // -101 is reported as a referenced record that cannot be deleted.
                    case -101:
                        TempData["ErrorMessage"] = "Record referred can not be Deleted";
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Refused or failed deletes and caught exceptions all end on this record's Update page
            // with the Id re-encoded, e.g. IdHiddenField 42 is encoded from the string "42".
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(IdHiddenField.ToString()), hdnNavId = hdnNavId });
        }
        #endregion
    }
}
