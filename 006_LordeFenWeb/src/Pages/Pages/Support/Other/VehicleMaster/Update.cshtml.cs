/*
 * Backs the page that edits or deletes one vehicle record. OnGet decodes the id from the request,
 * loads that record and copies it into the bound fields, keeping the id in hiddenID so the later
 * posts know which row they act on. OnPostSave checks the edit permission and Name and, when the
 * record is being marked inactive, runs two reference checks. It then saves through
 * CreateVehicleMaster and reads the returned code. OnPostDeleteAsync checks the delete permission
 * and passes hiddenID to DeleteHelper, whose status chooses the message and the redirect. The
 * successful save and delete paths audit the change and clear the same org-scoped cache entry that
 * Create clears.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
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
using System.Data;
using System.Linq;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.Support.Other.VehicleMaster
{
    using VehicleMaster = LordeFen.Core.Business.Support.OtherBE.VehicleMaster;
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration, not from the injected options, which go to
        /// the base class. All three helper properties below are built from it.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; set; }
        #region " Screen Variable Declaration "
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public string RegistrationNumber { get; set; }
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        /// <summary>
        /// Carries the record id through the form from OnGet to the posts. OnPostSave treats a
        /// value above 0 as an existing record, and DeleteRecord is given this value.
        /// </summary>
        [BindProperty]
        public int hiddenID { get; set; }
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
        #endregion
        #region "Constructor"
        /// <summary>
        /// Exceptions are only logged. A failure before GetPermission leaves all three permission
        /// flags false, so both posts answer Forbid (the save only for an existing record).
        /// </summary>
        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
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
        #region "private property"
        /// <summary>
        /// Each of these properties creates a new instance on every access, built from the current
        /// strConnectionString.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        private VehicleMasterDB _VehicleMasterDB => new VehicleMasterDB(strConnectionString);
        private CommonVehicleMaster _CommonVehicleMaster => new CommonVehicleMaster(strConnectionString);
        #endregion

        /// <summary>
        /// AllowEdit guards saving an existing record and AllowDelete guards the delete handler.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VehicleMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VehicleMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VehicleMaster, PermissionType.Delete);
        }
        /// <summary>
        /// The Id arrives encoded and is decoded with Common.Decode. A decoded empty string skips
        /// loading entirely, so the page renders with blank fields and no dropdown options.
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                if (Id != "")
                {
                    ddlFuelTypeList = await _CommonVehicleMaster.LoadDropDownList();
                    VehicleMaster objData = new VehicleMaster();
                    objData.Id = Convert.ToInt32(Id);
                    objData.OrgId = Convert.ToInt16(SessionHelper.SecuritySession.UserProfile.OrgId);
                    objData.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    objData.IsSearch = true;
                    // IsSearch together with the decoded Id narrows the query to that record
                    // within the user's org and store location, and only the first row is used.
                    IEnumerable<VehicleMaster> objVehicleMasterList = await _VehicleMasterDB.GetVehicleMasterList(objData,true);
                    objData = objVehicleMasterList.FirstOrDefault();
                    hiddenID = Convert.ToInt32(Id);
                    // If no row came back, objData is null and this line throws; the catch then
                    // redirects to Index with "No Record Found".
                    objData.Id = Convert.ToInt32(Id);
                    Name = objData.Title;
                    RegistrationNumber = objData.RegistrationNumber;
                    ddlFuelTypeId = objData.FuelTypeId;
                    IsObsolete = objData.IsObsolete;
                    // 1 January 1900 is the placeholder the save handlers store for an empty date,
                    // so it maps back to null. A stored PUCDate of 1900-01-01 shows as an empty
                    // box, and any other date is shown as it is.
                    PUCDate = objData.PUCDate == new DateTime(1900, 01, 01) ? default(DateTime?) : objData.PUCDate;
                    RegistrationExpiry = objData.RegistrationExpiry == new DateTime(1900, 01, 01) ? default(DateTime?) : objData.RegistrationExpiry;
                    InsuranceExpiry = objData.InsuranceExpiry == new DateTime(1900, 01, 01) ? default(DateTime?) : objData.InsuranceExpiry; 
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "No Record Found";
                return RedirectToPage("./Index", new
                {
                    hdnNavId = hdnNavId
                });
            }

            return Page();
        }
        /// <summary>
        /// Uses the same CreateVehicleMaster call as Create, but with Id set from hiddenID, and
        /// treats a result of 105 as a successful update.
        /// </summary>
        public async Task<IActionResult> OnPostSave(string Id)
        {
            // Edit permission is required only when hiddenID names an existing record, that is,
            // when it is above 0.
            if (hiddenID > 0 && !AllowEdit)
            {
                return Forbid();
            }
            #region "App cache Declaration"
            IAppCache cache = new CachingService();
            #endregion

            if (ValidateForVehicle())
            {
                VehicleMaster VehicleMasterData = new VehicleMaster();
                // A hiddenID that is not positive is sent as Id 0; for example, -5 becomes 0.
                if (hiddenID > 0)
                {
                    VehicleMasterData.Id = hiddenID;
                }
                else
                {
                    VehicleMasterData.Id = 0;
                }
                VehicleMasterData.Title = Name;
                VehicleMasterData.RegistrationNumber = RegistrationNumber;
                VehicleMasterData.FuelTypeId = ddlFuelTypeId;
                VehicleMasterData.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                VehicleMasterData.OrgId = Convert.ToInt16(SessionHelper.SecuritySession.UserProfile.OrgId);
                VehicleMasterData.IsObsolete = IsObsolete;
                // Uses the same 1900-01-01 placeholder as Create, which OnGet turns back into
                // empty fields.
                DateTime defaultDate = new DateTime(1900,01,01);
                VehicleMasterData.InsuranceExpiry = InsuranceExpiry.GetValueOrDefault(defaultDate);
                VehicleMasterData.RegistrationExpiry = RegistrationExpiry.GetValueOrDefault(defaultDate);
                VehicleMasterData.PUCDate = PUCDate.GetValueOrDefault(defaultDate);
                #region "Obsolete Check"
                bool ReferenceRecordInTransaction = false;
                // Marking the vehicle inactive runs two reference checks in turn. If either one
                // finds a reference, the handler redirects to Create with "Referred record can not
                // be InActive" before anything is saved.
                if (IsObsolete)
                {
                    ReferenceRecordInTransaction = await _CommonVehicleMaster.IsReferedInTransaction(hiddenID);
                    if (ReferenceRecordInTransaction == true)
                    {
                        TempData["ErrorMessage"] = "Referred record can not be InActive";
                        return RedirectToPage("./Create", new
                        {
                            hdnNavId = hdnNavId
                        });
                    }
                    else
                    {
                        // For the second check, the query runs with hiddenID as
                        // @ridhiddenfiledvalue and its first cell decides. For example, a first
                        // cell of 3 blocks the change, while 0 or no rows at all lets the save go
                        // on.
                        string sSQLString = mr.aves.s;
                        var paramlist = new SqlParameter[]{
                        clConnObj.GetSqlParam("@ridhiddenfiledvalue", SqlDbType.Int, hiddenID),
                        };
                        var objData = await clConnObj.getDataSetAsync(sSQLString, System.Data.CommandType.Text, paramlist);
                        DataTable dt = objData.Tables[0];
                        if (dt.Rows.Count > 0 && dt.Rows[0][0].ToString() != "0" && dt.Rows[0][0].ToString() != null)
                        {
                            TempData["ErrorMessage"] = "Referred record can not be InActive";
                            return RedirectToPage("./Create", new
                            {
                                hdnNavId = hdnNavId
                            });
                        }
                    }
                }
                #endregion
                long result = await _VehicleMasterDB.CreateVehicleMaster(VehicleMasterData);
                // Success needs both an existing Id and the code 105. For example, hiddenID 12
                // with result 105 is audited as "VehicleMasterId - 12", while 105 with Id 0 falls
                // through to the generic error.
                if (VehicleMasterData.Id > 0 && result > 0 && result == 105)
                {
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.VehicleMaster, "Update", 0, "VehicleMasterId - " + hiddenID.ToString(), 3, 2023, false, false);
                    TempData["Message"] = "Updated Successfully";
                    cache.Remove(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_LoadVehicleDropDowns");
                    return RedirectToPage("./Create", new
                    {
                        hdnNavId = hdnNavId
                    });
                }
                else if (result == -103)
                {
                    // -103 is the duplicate-name code, as in Create.
                    TempData["ErrorMessage"] = "Name already exist";
                }
                else
                {
                    TempData["ErrorMessage"] = "Error on loading data";
                }
            }
            // The dropdown options are not posted back, so they are reloaded before re-rendering
            // after a failed validation or save.
            ddlFuelTypeList = await _CommonVehicleMaster.LoadDropDownList();
            return Page();
        }
        /// <summary>
        /// Requires delete rights, then deletes the row named by hiddenID through DeleteHelper and
        /// maps its StatusId to a message and a redirect.
        /// </summary>
        public async System.Threading.Tasks.Task<IActionResult> OnPostDeleteAsync(int Id)
        {
            if (!AllowDelete)
            {
                return Forbid();
            }
            #region "App cache Declaration"
            IAppCache cache = new CachingService();
            #endregion

            try
            {
                DeleteHelper DeleteHelperObject = new DeleteHelper(strConnectionString);
                // An invalid ModelState re-renders the page at once, without calling DeleteRecord.
                if (!ModelState.IsValid)
                {
                    TempData["ErrorMessage"] = "Please Fill all Required Field";
                    return Page();
                }

                VehicleMaster VehicleMasterData = new VehicleMaster();
                VehicleMasterData.Id = hiddenID;
                VehicleMasterData.Title = Name;
                VehicleMasterData.OrgId = Convert.ToInt16(SessionHelper.SecuritySession.UserProfile.OrgId);
                VehicleMasterData.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                VehicleMasterData.IsObsolete = IsObsolete;

                #region "Obsolete Check"
                bool ReferenceRecordInTransaction = false;
                // The reference check runs only when the posted IsObsolete flag is set, and here
                // it uses the handler's Id argument; a referenced record stops the delete.
                if (IsObsolete)
                {
                    ReferenceRecordInTransaction = await _CommonVehicleMaster.IsReferedInTransaction(Convert.ToInt32(Id));
                    if (ReferenceRecordInTransaction == true)
                    {
                        TempData["ErrorMessage"] = "Referred record can not be Delete";
                        return Page();
                    }
                }
                #endregion
                if (hiddenID > 0)
                {
                    // DeleteRecord receives the org id, hiddenID and the table name. Its StatusId
                    // picks the outcome: 0 is an error, 1 means deleted (audit, cache removal,
                    // redirect to Create), and -101 means the record is still referenced.
                    var DeleteInfo = await DeleteHelperObject.DeleteRecord(SessionHelper.SecuritySession.UserProfile.OrgId, hiddenID, "sSupport.tVehicleMaster");
                    switch (DeleteInfo.StatusId)
                    {
                        case 0:
                            TempData["ErrorMessage"] = "Error on deleteing data";
                            return Page();
                        case 1:
                            await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.VehicleMaster, "Delete", 0, "Id - " + hiddenID.ToString(), 3, 2023, false, false);
                            TempData["Message"] = "Record Deleted";
                            cache.Remove(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_LoadVehicleDropDowns");
                            return RedirectToPage("./Create", new
                            {
                                hdnNavId = hdnNavId
                            });
                        case -101:
                            TempData["ErrorMessage"] = "Referred record can not be Delete";
                            return RedirectToPage("./Create", new
                            {
                                hdnNavId = hdnNavId
                            });
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Error on deleteing Data";
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Any StatusId the switch does not handle, a hiddenID of 0, or an exception ends here.
            // Id is encoded again so OnGet can decode it; for example, Id 12 goes out as
            // Encode("12") and OnGet reloads record 12.
            return RedirectToPage("./Update","",new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()),hdnNavId = hdnNavId });
        }
        private bool ValidateForVehicle()
        {
            // Follows the same rule as Create: null or empty fails with "Enter Name", and
            // whitespace passes.
            if (string.IsNullOrEmpty(Name))
            {
                TempData["ErrorMessage"] = "Enter Name";
                return false;
            }
            return true;
        }
    }
}
