/*
 * Edits or deletes one location main group record. OnGet passes its id argument through
 * Common.Decode, loads the matching record for the user's organisation and fills the bound form
 * fields. It also keeps the code in TempData for a later delete audit entry. OnPost validates the
 * form and refuses to mark a record obsolete while CheckForReferalIntigrity reports it is
 * referenced. It then saves through the same CreateLocationMainGroupMaster call used for creation,
 * passing the existing Id. OnPostDelete removes the row through a generic table delete helper.
 * Both post handlers end in a redirect: to Create on success, or back to Update otherwise, with
 * messages in TempData.
 */
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.Common.Master.LocationMainGroupMaster
{
    using LocationMainGroupMaster = global::LordeFen.Core.Application.MasterBE.LocationMainGroupMaster;
    using Common = global::LordeFen.Core.Common.Common;

    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString; //MultiDB
        public string ScreenName { get; set; }
        /// <summary>
        /// Update and Delete permissions for this task, set in GetPermission, and false if the
        /// lookup throws.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [Required]
        [BindProperty]
        public string LocationMainGroupMasterCode { get; set; }
        [Required]
        [BindProperty]
        public string LocationMainGroupMasterDescription { get; set; }
        /// <summary>
        /// Kept as a string, unlike Create, and converted with Convert.ToInt32 in OnPost; an empty
        /// value gives 0 there.
        /// </summary>
        [Required]
        [BindProperty]
        public string Id { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration); //MultiDB
                ScreenName = SetScreenTitle((int)CommonScreenId.Master.LocationMainGroupMaster, strConnectionString);
                GetPermission();
                // Permissions are read before the query parse here, so a non-numeric hdnNavId
                // still leaves AllowEdit and AllowDelete set.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.LocationMainGroupMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.LocationMainGroupMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnGet(string locationmaingroupmasterid)
        {
            try
            {
                // The argument is replaced by Decode's result, and an empty result skips the load
                // and renders an empty form.
                locationmaingroupmasterid = LordeFen.Core.Common.Common.Decode(locationmaingroupmasterid);
                if (locationmaingroupmasterid != "")
                {
                    var utilityDB = new LocationMainGroupMasterDB(strConnectionString);
                    LocationMainGroupMaster pm = new LocationMainGroupMaster();
                    // int.Parse throws on a non-numeric decoded value, which the catch turns into
                    // "Record Not Found" and a redirect to the index page.
                    pm.Id = int.Parse(locationmaingroupmasterid);
                    pm.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                    var LocationMainGroupMasterData = await utilityDB.GetLocationMainGroupMasterDetail(pm);
                    // FirstOrDefault returns null when no row matches, so the next line throws and
                    // also ends in the "Record Not Found" redirect.
                    pm = LocationMainGroupMasterData.FirstOrDefault();
                    LocationMainGroupMasterCode = pm.Code;
                    LocationMainGroupMasterDescription = pm.Title;
                    Id = pm.Id.ToString();
                    IsObsolete = pm.IsObsolete;
                    // TempData carries the code to the next request that reads it, which lets
                    // OnPostDelete include the code in its audit detail.
                    TempData["Code"] = LocationMainGroupMasterCode;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }

        /// <summary>
        /// This Id is the handler parameter bound from the request, and it hides the string Id
        /// property.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(int Id)
        {
            try
            {
                var utilityDB = new CommonUtilityDB(strConnectionString); //MultiDB 
                int retVal = 0;
                retVal = await utilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, Id, "sCommon.tLocationMainGroupMaster");
                // -101 means the row is still referenced, 0 means the delete failed and 1 means
                // success. Any other value sets no message and falls through to the redirect
                // below.
                switch (retVal)
                {
                    case -101:
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        break;
                    case 0:
                        TempData["ErrorMessage"] = "Error on Deletion";
                        break;
                    case 1:
                        await AuditHelper.CreateAuditActivityLog(SessionId: SecuritySession.UserProfile.SessionId, UserId: SecuritySession.UserProfile.UserId, OrgId: SecuritySession.UserProfile.OrgId, ScreenId: (int)TaskId.Common.LocationMainGroupMaster, Activity: "Delete", RecordSourceId: 0, RecordDetail: "Id-" + Id.ToString() + ",Code-" + TempData["Code"]?.ToString());
                        TempData["Message"] = "Deleted Successfully";
                        // On success the user goes to Create, since the deleted record can no
                        // longer be loaded by Update.
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

            // Reached for every non-success result and for exceptions, returning to Update with
            // the id passed through Common.Encode.
            return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
        }

        public async Task<IActionResult> OnPost()
        {
            // Invalid posts redirect instead of re-rendering, so the posted values are not
            // redisplayed from this request.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
            }
            try
            {
                int IsUpdate = 0;

                LocationMainGroupMaster LocationMainGroupMasterInfo = new LocationMainGroupMaster();
                if (ModelState.IsValid)
                {
                    // An empty Id gives 0, which takes the create branch below; for example, Id
                    // "15" gives 15 and the update branch.
                    if (!string.IsNullOrEmpty(Id))
                    {
                        LocationMainGroupMasterInfo.Id = System.Convert.ToInt32(Id);
                    }
                    else
                    {
                        LocationMainGroupMasterInfo.Id = 0;
                    }
                    LocationMainGroupMasterInfo.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                    LocationMainGroupMasterInfo.Title = LocationMainGroupMasterDescription;
                    LocationMainGroupMasterInfo.Code = LocationMainGroupMasterCode;
                    LocationMainGroupMasterInfo.CreatedUserId = SecuritySession.UserProfile.UserId;
                    LocationMainGroupMasterInfo.IsObsolete = IsObsolete;

                    var isReferdInTransaction = false;
                    int retVal = 0;

                    // Only setting the obsolete flag triggers the reference check, while clearing
                    // it needs no check.
                    if (IsObsolete == true)
                    {
                        isReferdInTransaction = await IsReferedInTransaction(System.Convert.ToInt32(Id));
                        if (isReferdInTransaction == true)
                        {
                            TempData["ErrorMessage"] = "Referred record can not be InActive";
                            return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
                        }
                    }

                    var utilityDB = new LocationMainGroupMasterDB(strConnectionString);

                    // Both branches make the same store call; only IsUpdate differs, and it
                    // selects between the created and updated messages.
                    if (LocationMainGroupMasterInfo.Id == 0)
                    {
                        retVal = (int)(await utilityDB.CreateLocationMainGroupMaster(LocationMainGroupMasterInfo));
                    }
                    else
                    {
                        LocationMainGroupMasterInfo.Id = System.Convert.ToInt32(Id);
                        retVal = (int)(await utilityDB.CreateLocationMainGroupMaster(LocationMainGroupMasterInfo));
                        IsUpdate = 1;
                    }
                    if (retVal > 0)
                    {
                        // The audit entry is written only for a positive result, and it records
                        // the code.
                        await AuditHelper.CreateAuditActivityLog(SessionId: SecuritySession.UserProfile.SessionId, UserId: SecuritySession.UserProfile.UserId, OrgId: SecuritySession.UserProfile.OrgId, ScreenId: (int)TaskId.Common.LocationMainGroupMaster, Activity: "Update", RecordSourceId: 0, RecordDetail: "Code-" + LocationMainGroupMasterCode);
                        if (IsUpdate == 0)
                        {
                            TempData["Message"] = "Created SuccessFully";
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                        else
                        {
                            TempData["Message"] = "Updated SuccessFully";
                            // Success returns to Create rather than redisplaying Update with the
                            // saved values.
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                    }
                    else
                    {
                        // Same mapping as in Create: -103 is a duplicate name and -102 a duplicate
                        // code, otherwise IsUpdate picks the message. For example, retVal 0 with
                        // Id 15 shows "Error On Updation".
                        if (retVal == -103)
                        {
                            TempData["ErrorMessage"] = "Name already exist";
                        }
                        else if (retVal == -102)
                        {
                            TempData["ErrorMessage"] = "Code Already Exists";
                        }
                        else if (IsUpdate == 0)
                        {
                            TempData["ErrorMessage"] = "Error On Creation";
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error On Updation";
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Updation";
            }
            // Non-success results and exceptions return here to Update, carrying the current Id
            // and hdnNavId.
            return RedirectToPage("./Update", "", new { id = Id, hdnNavId = hdnNavId });
        }

        /// <summary>
        /// Asks CheckForReferalIntigrity whether this table enum and row id are referenced, and
        /// passes its boolean straight back; IsScreenNameReturn is false for this call.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            var CommonUtilityDB = new CommonUtilityDB(strConnectionString); //MultiDB 

            var CommonUtility = new CommonUtility()
            {
                TableEnumValue = TableEnum.LocationMainGroupMaster,
                IsScreenNameReturn = false,
                TableRowId = Convert.ToInt32(tableRowId),
            };
            bool status;
            bool isRefered = await CommonUtilityDB.CheckForReferalIntigrity(CommonUtility);
            status = isRefered;
            return status;
        }
    }
}
