/*
 * Edits or deletes one affiliated hospital doctor, identified by an encoded id passed to each
 * handler as a string. OnGet decodes the id, refills the hospital dropdown and copies the matching
 * record into the bound properties through getControlsValue. OnPost checks the update permission
 * and then calls ModifyAffiliatedHospital. That method decodes the id again and uses
 * IsReferedInTransaction to block marking a referenced record obsolete. It saves through the same
 * InsertAffiliatedDoctor call the Create page uses, now with Id set. OnPostDelete checks the
 * delete permission and calls DeleteAffiliatedDoctorMaster, and every outcome reaches the view
 * through TempData messages.
 */
#region References
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
#endregion
namespace LordeFen.Web.Pages.Pages.Support.Other.AffiliatedHospitalDoctor
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set from configuration in the constructor; every ConnectTypeMasterDB, CommonUtilityDB
        /// and dropdown helper here uses it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #region Properties
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        public bool EnableEdit { get; set; }
        public bool EnableDelete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; set; }


        #region Getters and Setters
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public int OrgId { get; set; }
        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        public string HospitalName { get; set; }
        [BindProperty]
        public string DoctorName { get; set; }
        [BindProperty]
        public string DoctorContactNo { get; set; }
        [BindProperty]
        public string DoctorSpeciality { get; set; }
        [BindProperty]
        public string DoctorRemark { get; set; }
        [BindProperty]
        public List<SelectListItem> _AffiliatedHospitalList { get; set; }
        [BindProperty]
        public int AffiliatedHospitalId { get; set; }
        #endregion

        [BindProperty]
        public List<ConnectTypeMaster> _AffiliatedHospitalDetailList { get; set; }
        [BindProperty]
        public string Message { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }


        [BindProperty]
        public string ErrorMessage { get; private set; } = "";

        #endregion
        #region Construction
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Logged and swallowed, so a failure before GetPermission leaves AllowEdit and
            // AllowDelete false and both post handlers refuse.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(SupportScreenId.Other.AffiliatedHospitalDoctor, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Each access returns a new data object built on the configuration connection options.
        /// </summary>
        public ConnectTypeMasterDB ConnectTypeObject
        {
            get
            {
                return new ConnectTypeMasterDB(strConnectionString);
            }
        }
        #endregion
        #region Common
        private CommonAffiliatedHospitalDoctor CommonObj => new CommonAffiliatedHospitalDoctor(strConnectionString);
        #endregion
        #region Public Methods
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedHospitalDoctor, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedHospitalDoctor, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedHospitalDoctor, PermissionType.Delete);
        }
        #endregion

        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // An empty id skips loading and shows the page with empty fields.
                if (Id != "")
                {
                    // The id arrives encoded and is decoded before Convert.ToInt32 turns it into
                    // the row id.
                    Id = LordeFen.Core.Common.Common.Decode(Id);

                    await LoadAffiliatedHospital();
                    await getControlsValue(Convert.ToInt32(Id));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "No Record Found";
                return RedirectToPage("./Index");
            }
            return Page();
        }
        public async Task<IActionResult> OnPost(string Id)
        {
            // The refusal re-renders without saving, and the form fields keep their posted values.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to update";
                return Page();
            }
            try
            {
                // ModifyAffiliatedHospital sets the TempData message itself, so this handler only
                // reloads the dropdown and redisplays the page.
                long retStatus = await ModifyAffiliatedHospital(Id);
                await LoadAffiliatedHospital();

                return Page();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return Page();
            }
        }
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete";
                return Page();
            }
            try
            {
                // Decoded the same way as in OnGet before conversion to int.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                CommonUtilityDB CommonUtilityObj = new CommonUtilityDB(strConnectionString);
                long errorCode = 0;
                int res = await ConnectTypeObject.DeleteAffiliatedDoctorMaster(SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id));
                errorCode = res;
                // Codes -101 and 0 both report a loading error and stay on the page, and 1 logs
                // the deletion and redirects to Create. Any other value, for example 2 or -5, sets
                // no message and re-renders.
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
                    // The audit detail records the decoded id, for example "Id - 42" for row 42.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.AffiliatedHospitalDoctor, "Delete", 0
                   , "Id - " + Id, 3, 2023);
                    TempData["Message"] = "Record Deleted";
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }

        /// <summary>
        /// Uses the bound properties as the search filter. On a GET only Name (forced to "") and
        /// AffiliatedHospitalId (0) have values, and the others are null.
        /// </summary>
        public async Task getControlsValue(int Id)
        {
            if (Name == null)
            {
                Name = "";
            }
            ConnectTypeMaster ConnectInfo = new ConnectTypeMaster();
            ConnectInfo.Id = Id;
            ConnectInfo.Title = Name;
            ConnectInfo.HospitalName = HospitalName;
            ConnectInfo.ContactNo = DoctorContactNo;
            ConnectInfo.Speciality = DoctorSpeciality;
            ConnectInfo.Remark = DoctorRemark;

            ConnectInfo.AffiliatedHospitalId = AffiliatedHospitalId;

            List<ConnectTypeMaster>? Listdata = await ConnectTypeObject.GetAffiliatedDoctorDetails(SecuritySession.UserProfile.OrgId, ConnectInfo);

            // A null or empty result only sets an error message, and the page still renders with
            // blank fields.
            if (Listdata != null && Listdata.Count > 0)
            {
                // SingleOrDefault returns null when no row has this id and throws when two do.
                // Either case surfaces as an exception caught by OnGet, which redirects to Index.
                ConnectInfo = Listdata.SingleOrDefault(x => x.Id == Id);
                // Id here is the parameter, which shadows the Id property, so this assignment
                // leaves the bound property unchanged.
                Id = ConnectInfo.Id;
                // The stored Title is shown in the Name field, and ModifyAffiliatedHospital sends
                // Name back as Title.
                Name = ConnectInfo.Title;
                HospitalName = ConnectInfo.HospitalName;
                DoctorContactNo = ConnectInfo.ContactNo;
                DoctorSpeciality = ConnectInfo.Speciality;
                DoctorRemark = ConnectInfo.Remark;
                AffiliatedHospitalId = ConnectInfo.AffiliatedHospitalId;
            }
            else
            {
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        #region Private Methods
        /// <summary>
        /// Returns the store's code, or -101 without saving when the record is being made obsolete
        /// while still referenced.
        /// </summary>
        private async Task<long> ModifyAffiliatedHospital(string Id)
        {
            Id = LordeFen.Core.Common.Common.Decode(Id);
            // Empty text boxes bind as null, so these four are sent as empty strings instead.
            if (DoctorContactNo == null)
            {
                DoctorContactNo = "";
            }
            if (DoctorName == null)
            {
                DoctorName = "";
            }
            if (DoctorSpeciality == null)
            {
                DoctorSpeciality = "";
            }
            if (DoctorRemark == null)
            {
                DoctorRemark = "";
            }
            ConnectTypeMaster ConnectTypeInfo = new ConnectTypeMaster();
            ConnectTypeInfo.Id = Convert.ToInt32(Id);

            ConnectTypeInfo.Id = Convert.ToInt32(Id);
            ConnectTypeInfo.Title = Name;
            ConnectTypeInfo.HospitalName = HospitalName;
            ConnectTypeInfo.ContactNo = DoctorContactNo;
            ConnectTypeInfo.Speciality = DoctorSpeciality;
            ConnectTypeInfo.Remark = DoctorRemark;
            ConnectTypeInfo.AffiliatedHospitalId = AffiliatedHospitalId;

            var Inactive = false;
            // The reference check runs only when the user marks the record obsolete. For example,
            // if row 7 is still referred to, the result is "Referred record can not be InActive"
            // and nothing is saved.
            if (IsObsolete)
            {
                Inactive = await IsReferedInTransaction(Convert.ToInt32(Id));
                if (Inactive)
                {
                    TempData["ErrorMessage"] = "Referred record can not be InActive";
                    // This is the same -101 value the store returns for a duplicate code, so the
                    // return value alone does not tell the two cases apart; the TempData message
                    // does.
                    return -101;
                }
            }
            long errorCode = 0;
            int res = await ConnectTypeObject.InsertAffiliatedDoctor(SecuritySession.UserProfile.OrgId, ConnectTypeInfo);
            errorCode = res;
            // Zero or above is success, -101 is a duplicate code, -102 a duplicate name, and
            // anything else gives the generic update error.
            if (errorCode >= 0)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.AffiliatedHospitalDoctor, "Update", 0
               , "", 3, 2023);
                TempData["Message"] = "Affiliated Hospital Doctor Successfully Updated";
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
            if (errorCode >= 0)
            {
                // On success the doctor fields are cleared, so the redisplayed form no longer
                // shows the saved doctor's details; Name and HospitalName keep their posted
                // values.
                await ClearUI();
            }
            return errorCode;

        }
        /// <summary>
        /// Clears the four Doctor fields and reloads the dropdown, and OnPost then reloads it once
        /// more.
        /// </summary>
        private async Task ClearUI()
        {
            DoctorName = "";
            DoctorContactNo = "";
            DoctorSpeciality = "";
            DoctorRemark = "";
            await LoadAffiliatedHospital();
        }

        private async Task LoadAffiliatedHospital()
        {
            _AffiliatedHospitalList = await CommonObj.LoadAffiliatedHospital();
        }
        /// <summary>
        /// Passes this row of the affiliated doctor table to
        /// CommonUtilityDB.CheckForReferalIntigrity. ModifyAffiliatedHospital treats a true result
        /// as "referred" and blocks the obsolete change.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB CommonUtilityObj = new CommonUtilityDB(strConnectionString);

            CommonUtility Util = new CommonUtility();
            Util.TableEnumValue = TableEnum.sSupport_tAffiliatedDoctorMaster;
            Util.IsScreenNameReturn = false;
            Util.TableRowId = Convert.ToInt32(tableRowId);

            bool isRef = await CommonUtilityObj.CheckForReferalIntigrity(Util);

            return isRef;
        }
        #endregion
    }
}
