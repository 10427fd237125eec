/*
 * Loads one affiliated service record for editing, saves changes to it and deletes it, all within
 * the signed-in user's organisation. The record id arrives as an encoded string and is decoded
 * with Common.Decode before use. OnGet fills the form through getControlsValue, OnPost saves
 * through ModifyAffiliatedHospital, and OnPostDelete removes the record. Marking a record obsolete
 * and deleting it are both blocked when IsReferedInTransaction finds affiliated hospital rows that
 * point at this service. Saving calls InsertAffiliatedServiceMaster with the Id filled in, and the
 * status code it returns decides the TempData message.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using Microsoft.Data.SqlClient;
using static LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId;
using Quartz.Impl;

namespace LordeFen.Web.Pages.Pages.Support.Other.AffiliatedServiceMaster
{
    public class UpdateModel : MasterPageModel
    {
        #region Constructors And Page Level Variable 
        /// <summary>
        /// Exceptions are only logged. A failure before GetPermission leaves AllowEdit and
        /// AllowDelete false, so both post handlers refuse to act.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.strConnectionString = getconnectionstring(configuration);
                // A missing hdnNavId becomes 0, and a non-numeric value throws and goes to the
                // catch below.
                hdnNavId = Convert.ToInt32(((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]));
                ScreenName = SetScreenTitle(SupportScreenId.Other.AffiliatedServiceMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// A new clConn is built on each access; it runs the raw SQL reference check in
        /// IsReferedInTransaction.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        public bool EnableEdit { get; set; }
        public bool EnableDelete { get; set; }
        [BindProperty]
        public Nullable<int> hdnNavId { get; set; }
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public int OrgId { get; set; }
        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        public string ErrorMessage { get; private set; } = "";
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public string Message { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        public ConnectTypeMasterDB ConnectTypeObject
        {
            get { return new ConnectTypeMasterDB(strConnectionString); }
        }
        private void GetPermission()
        {
            #region "Permission Block"
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedServiceMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedServiceMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedServiceMaster, PermissionType.Delete);
            #endregion
        }
        #endregion

        /// <summary>
        /// An empty Id skips loading and shows an empty form. Any exception during decoding or
        /// loading, including the one raised when no returned row matches the id, sends the user
        /// back to Index with "No Record Found".
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                if (Id != "")
                {
                    Id = LordeFen.Core.Common.Common.Decode(Id);
                    await getControlsValue(Convert.ToInt32(Id));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "No Record Found";
                return RedirectToPage("./Index", new { hdnNavId = this.hdnNavId });
            }
            return Page();
        }
        /// <summary>
        /// The returned code is discarded, because ModifyAffiliatedHospital has already put the
        /// outcome message in TempData. The page re-renders instead of redirecting.
        /// </summary>
        public async Task<IActionResult> OnPost(string Id)
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to update";
                return Page();
            }
            try
            {
                var errorCode = await ModifyAffiliatedHospital(Id);
                return Page();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return Page();
            }
        }

        /// <summary>
        /// The reference check runs before the delete, so a service still used by an affiliated
        /// hospital row is never deleted. In that case the user is redirected to Update with the id
        /// encoded again, because Id was decoded in place.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete";
                return Page();
            }
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                CommonUtilityDB objCommonUtilityDB = new CommonUtilityDB(strConnectionString);
                long errorCode = 0;
                var isReferedInTran = false;
                isReferedInTran = await this.IsReferedInTransaction(Convert.ToInt32(Id));
                if (isReferedInTran)
                {
                    TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                    return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id), hdnNavId = hdnNavId });
                }
                errorCode = await ConnectTypeObject.DeleteAffiliatedServiceMaster(SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id));
                // Codes -101 and 0 both show the generic error, and 1 means the record was deleted
                // and is audited. Any other code sets no message at all.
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
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.AffiliatedServiceMaster, "Delete", 0, "", 3, 2023, false, false, null);
                    TempData["Message"] = "Record Deleted";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Every path except the reference-check redirect ends by re-rendering the current page
            // with its bound values.
            return Page();
        }
        /// <summary>
        /// Searches with the id plus the current Name, Code and Remark, which are empty on a GET,
        /// then copies the row whose Id matches into the form properties.
        /// </summary>
        public async Task getControlsValue(int Id)
        {
            if (Name == null)
            {
                Name = "";
            }
            if (Code == null)
            {
                Code = "";
            }
            if (Remark == null)
            {
                Remark = "";
            }
            ConnectTypeMaster ConnectTypeInfo = new ConnectTypeMaster();
            ConnectTypeInfo.Id = Id;
            ConnectTypeInfo.Title = Name;
            ConnectTypeInfo.Code = Code;
            ConnectTypeInfo.Remark = Remark;
            // The Count check sends an empty result to the error branch. For a non-empty list, no
            // matching id makes SingleOrDefault return null so the next line throws, and two
            // matching rows make SingleOrDefault itself throw; both reach OnGet's catch.
            if (await ConnectTypeObject.GetAffiliatedHospitalServiceDetails(SecuritySession.UserProfile.OrgId, ConnectTypeInfo) is List<ConnectTypeMaster> _ConnectTypeList && _ConnectTypeList.Count > 0)
            {
                ConnectTypeInfo = _ConnectTypeList.SingleOrDefault(x => x.Id == Id);
                Id = ConnectTypeInfo.Id;
                Name = ConnectTypeInfo.Title;
                Code = ConnectTypeInfo.Code;
                Remark = ConnectTypeInfo.Remark;
                IsObsolete = ConnectTypeInfo.IsObsolete;
            }
            else
            {
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Returns the save status code, or -101 when the record cannot be made obsolete. In either
        /// case it also writes the user-facing message to TempData.
        /// </summary>
        private async Task<long> ModifyAffiliatedHospital(string Id)
        {
            Id = LordeFen.Core.Common.Common.Decode(Id);
            if (Name == null)
            {
                Name = "";
            }
            if (Code == null)
            {
                Code = "";
            }
            if (Remark == null)
            {
                Remark = "";
            }
            ConnectTypeMaster ConnectTypeInfo = new ConnectTypeMaster();
            ConnectTypeInfo.Id = Convert.ToInt32(Id);
            ConnectTypeInfo.Title = Name;
            ConnectTypeInfo.Code = Code;
            ConnectTypeInfo.Remark = Remark;
            ConnectTypeInfo.IsObsolete = IsObsolete;
            var isReferedInTran = false;
            // Only the switch to obsolete is checked. For example, a service referenced by one
            // hospital row can still be renamed but cannot be marked obsolete, and -101 is
            // returned before any database write.
            if (IsObsolete)
            {
                isReferedInTran = await this.IsReferedInTransaction(Convert.ToInt32(Id));
                if (isReferedInTran)
                {
                    TempData["ErrorMessage"] = "Referred record can not be InActive";
                    return -101;
                }
            }
            // With Id set, the result is read as an update: 2 means saved and audited, 3 and 4
            // mean duplicate code and duplicate name, and anything else is a generic failure.
            var errorCode = await ConnectTypeObject.InsertAffiliatedServiceMaster(SecuritySession.UserProfile.OrgId, ConnectTypeInfo);
            {
                if (errorCode == 2)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.AffiliatedServiceMaster, "Update", 0, "", 3, 2023, false, false, null);
                    TempData["Message"] = "Affiliated Service Master Successfully Updated";
                }
                else if (errorCode == 3)
                {
                    TempData["ErrorMessage"] = "Code Already Exists";
                }
                else if (errorCode == 4)
                {
                    TempData["ErrorMessage"] = "Name Already Exists";
                }
                else
                {
                    TempData["ErrorMessage"] = "Error in Updation";
                }
                // Any non-negative code clears Name, Code and Remark, including a successful save,
                // so the re-rendered page shows empty text fields while IsObsolete keeps its
                // posted value. The -101 path returns earlier and keeps the input.
                if (errorCode >= 0)
                    ClearUI();
            }
            return errorCode;
        }
        private void ClearUI()
        {
            Name = "";
            Code = "";
            Remark = "";
        }

        /// <summary>
        /// Returns true when at least one row in sSupport.tAffiliatedHospitalMaster for the user's
        /// organisation has an AffiliatedServiceId equal to the given id. Both values are passed as
        /// SQL parameters, and the rows are read as SelectListItem only so they can be counted.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            string strSql = "";
            strSql = "select Id from sSupport.tAffiliatedHospitalMaster where OrgId=@rOrgId And AffiliatedServiceId =@rAffiliatedServiceId";
            var Result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rAffiliatedServiceId", SqlDbType.Int, tableRowId.ToString()));
            if (Result.ToList().Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
