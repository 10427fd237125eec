/*
 * Backs the page that adds a vehicle record. The constructor resolves the connection string,
 * navigation id, screen title and create permission, and OnGet fills the fuel-type dropdown.
 * OnPost checks the permission, validates Name, builds a VehicleMaster from the bound fields and
 * the session profile, and hands it to VehicleMasterDB.CreateVehicleMaster. The returned code
 * decides what happens next: on success the page audits, clears an org-scoped cache entry and
 * redirects back to itself with a TempData message; otherwise it re-renders with an error and a
 * reloaded dropdown.
 */
using LazyCache;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.Support.Other.VehicleMaster
{
    using VehicleMaster = LordeFen.Core.Business.Support.OtherBE.VehicleMaster;
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration through getconnectionstring, while the
        /// injected options go to the base class. Every data helper below is built from this field.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; set; }
        #region "Ongoing Screen Binded Variable"
        [BindProperty]
        public string RegistrationNumber { get; set; }
        [BindProperty]
        public string Name { get; set; }
        #endregion
        [BindProperty]
        public IEnumerable<VehicleMaster> VehicleMasterList { get; set; }
        [BindProperty]
        public VehicleMaster VehicleMaster { get; set; }
        [BindProperty]
        public int ddlFuelTypeId { get; set; }
        [BindProperty]
        public IEnumerable<SelectListItem> ddlFuelTypeList { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? PUCDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? InsuranceExpiry { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? RegistrationExpiry { get; set; }
        #region "Constructor"
        /// <summary>
        /// Any exception is only logged, so the steps after the failing one are skipped. If that
        /// happens before GetPermission, AllowCreate keeps its default false and OnPost answers
        /// Forbid.
        /// </summary>
        public CreateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(SupportScreenId.Other.VehicleMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// Both helpers are rebuilt from strConnectionString on every access, so they always see
        /// the value set in the constructor.
        /// </summary>
        private VehicleMasterDB _VehicleMasterDB => new VehicleMasterDB(strConnectionString);
        private CommonVehicleMaster _CommonVehicleMaster => new CommonVehicleMaster(strConnectionString);

        private void GetPermission()
        {
            // Only the create permission is read here; AllowEdit and AllowDelete keep their
            // default false on this page.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VehicleMaster, PermissionType.Create);
        }

        public async Task OnGet()
        {
            ddlFuelTypeList = await _CommonVehicleMaster.LoadDropDownList();
        }
        public async Task<IActionResult> OnPost()
        {
            // The permission is checked again on the server, so a post without create rights gets
            // a Forbid result whatever the page displayed.
            if (!AllowCreate)
            {
                return Forbid();
            }
            #region "App cache Declaration"
            IAppCache cache = new CachingService();
            #endregion
            if (ValidateForVehicle())
            {
                VehicleMaster VehicleMasterData = new VehicleMaster();
                VehicleMasterData.Title = Name;
                VehicleMasterData.RegistrationNumber = RegistrationNumber;
                VehicleMasterData.FuelTypeId = ddlFuelTypeId;
                VehicleMasterData.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                VehicleMasterData.OrgId = Convert.ToInt16(SessionHelper.SecuritySession.UserProfile.OrgId);
                // Empty date fields are stored as 1 January 1900 rather than null. For example, a
                // blank PUCDate is sent as 1900-01-01, and the Update page turns that value back
                // into an empty field when it loads the record.
                DateTime defaultDate = new DateTime(1900, 01, 01, 00, 00, 00);
                VehicleMasterData.InsuranceExpiry = InsuranceExpiry.GetValueOrDefault(defaultDate);
                VehicleMasterData.RegistrationExpiry = RegistrationExpiry.GetValueOrDefault(defaultDate);
                VehicleMasterData.PUCDate = PUCDate.GetValueOrDefault(defaultDate);
                long result = await _VehicleMasterDB.CreateVehicleMaster(VehicleMasterData);
                // A positive result for a record with Id 0 is taken as the new vehicle's id; for
                // example, 57 is written to the audit log as "VehicleMasterId - 57".
                if (VehicleMasterData.Id == 0 && result > 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.VehicleMaster, "Save", 0, "VehicleMasterId - " + result.ToString(), 3, 2023, false, false);
                    TempData["Message"] = "Created Successfully";
                    // Removes the cache entry keyed by the org id plus "_LoadVehicleDropDowns"
                    // (org 7 gives "7_LoadVehicleDropDowns"), so the next lookup of that key does
                    // not return the list from before this change.
                    cache.Remove(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_LoadVehicleDropDowns");
                    // Redirecting after the post keeps hdnNavId in the query string, where the
                    // constructor reads it on the next request, and TempData carries the message
                    // across the redirect.
                    return RedirectToPage("./Create", new
                    {
                        hdnNavId = hdnNavId
                    });
                }
                else if (result == -103)
                {
                    // A result of -103 is the duplicate-name code; the page re-renders with the
                    // entered values still bound.
                    TempData["ErrorMessage"] = "Name already exist";
                }
                else if (result == 105)
                {
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.VehicleMaster, "Update", 0, "VehicleMasterId - " + result.ToString(), 3, 2023, false, false);
                    TempData["ErrorMessage"] = "Updated Successfully";
                    cache.Remove(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_LoadVehicleDropDowns");
                    return RedirectToPage("./Create", new
                    {
                        hdnNavId = hdnNavId
                    });
                }
                else
                {
                    TempData["ErrorMessage"] = "Error on loading data";
                }
            }
            // Reached after a failed validation or an unsuccessful save. The posted form does not
            // carry the dropdown options, so they are reloaded before the page re-renders.
            ddlFuelTypeList = await _CommonVehicleMaster.LoadDropDownList();
            return Page();
        }
        private bool ValidateForVehicle()
        {
            // string.IsNullOrEmpty lets whitespace through: a Name of " " passes, while an empty
            // box fails with "Enter Name" because model binding turns an empty string into null.
            if (string.IsNullOrEmpty(Name))
            {
                TempData["ErrorMessage"] = "Enter Name";
                return false;
            }
            return true;
        }
    }
}
