/*
 * Razor page model for editing and deleting one connect type. GET decodes the connecttypeid query
 * value, fills the main-type dropdown and loads the record's fields into the bound properties.
 * POST checks AllowEdit, decodes the posted connecttypeid and refuses to mark a referenced record
 * obsolete. It then saves through CommonConnectType.CreateOrUpdateCTM and redirects to Create on
 * success, or back to this page otherwise. The Delete handler checks AllowDelete, confirms the
 * record is found for the user's organisation, deletes it, writes an audit entry, clears the
 * cached dropdown entry and redirects the same way.
 */
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Microsoft.Extensions.Configuration;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Hrm.EmployeeBE;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.ConnectTypeMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public CommonConnectType _Common
        {
            get
            {
                CommonConnectType _Common = new CommonConnectType(this.strConnectionString);
                return _Common;
            }
        }

        public ConnectTypeMasterDB DBObject
        {
            get
            {
                ConnectTypeMasterDB DBObject = new ConnectTypeMasterDB(this.strConnectionString);
                return DBObject;
            }
        }

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; set; }

        #region Initialization

        [BindProperty]
        public List<SelectListItem> HCMainType { get; set; }

        [BindProperty]
        public string Name { get; set; }

        /// <summary>
        /// Encoded record id as bound on POST; UpdateConnectTypeMaster decodes it in place before
        /// converting it to int.
        /// </summary>
        [BindProperty]
        public string connecttypeid { get; set; }

        [BindProperty]
        public string Code { get; set; }

        /// <summary>
        /// Held as a long here, while the Create page uses int.
        /// </summary>
        [BindProperty]
        public long HCMainTypeId { get; set; }

        /// <summary>
        /// Plain integer id loaded on GET; used to build the encoded connecttypeid for redirects
        /// back to this page.
        /// </summary>
        [BindProperty]
        public  int ConnectTypeId { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        #endregion

        #region  Constructor

        /// <summary>
        /// Runs before every handler, so AllowEdit and AllowDelete are set before OnPost and
        /// OnPostDelete check them.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = getconnectionstring(configuration);
            this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

            this.ScreenName = this.SetScreenTitle((int)HRScreenId.EmployeeManagement.ConnectTypeMaster, strConnectionString);

            GetPermission();
        }

        /// <summary>
        /// Only edit and delete are looked up; AllowCreate keeps its default of false on this page.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.ConnectTypeMaster, Core.Framework.BaseFrameworkBE.PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.ConnectTypeMaster, Core.Framework.BaseFrameworkBE.PermissionType.Delete);
        }
        /// <summary>
        /// The parameter hides the bound property, so decoding changes only the local value passed
        /// to GetConnectTypeDetails.
        /// </summary>
        public async Task OnGet(string connecttypeid)
        {
            connecttypeid = LordeFen.Core.Common.Common.Decode(connecttypeid);
            try
            {
                HCMainType = await _Common.FillHealthConnectMainType();
               
                await GetConnectTypeDetails(connecttypeid);

            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Loads by id with empty Code and Name filters and main type 0, then copies the first
        /// record into the form properties. An empty list makes the [0] access throw, which OnGet
        /// catches and reports as Error on loading data.
        /// </summary>
        private async Task GetConnectTypeDetails(string connecttypeid)
        {
            List<Core.Business.Hrm.EmployeeBE.ConnectTypeMaster> GetSelectList = await DBObject.GetConnectTypeMasterDetails(SessionHelper.SecuritySession.UserProfile.OrgId, Convert.ToInt32(connecttypeid),"","",0);
            if (GetSelectList != null)
            {
                Code = GetSelectList[0].Code;
                Name = GetSelectList[0].Title;
                HCMainTypeId = GetSelectList[0].HealthCounsellingMainTypeId;
                IsObsolete = GetSelectList[0].IsObsolete;
                ConnectTypeId = GetSelectList[0].Id;
            }
        }
        public async Task<ActionResult> OnPost()
        {
            // A user without edit permission gets Forbid rather than a TempData message.
            if (!AllowEdit)
                return Forbid();
            try
            {
                HCMainType = await _Common.FillHealthConnectMainType();
               
                // UpdateConnectTypeMaster returns 1 on success and 0 otherwise, and has already
                // put its message in TempData.
                int sh = await UpdateConnectTypeMaster();
                if (sh == 1)
                {

                    // After a successful update the user is sent to the Create page with hdnNavId.
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
            }

            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
            // On failure the user comes back to this page with ConnectTypeId encoded again. OnGet
            // then reloads the record from the database instead of showing the posted values.
            return RedirectToPage("./Update", "", new { connecttypeid = LordeFen.Core.Common.Common.Encode(this.ConnectTypeId.ToString()), hdnNavId = hdnNavId });
        }

        /// <summary>
        /// Name is used only as the audit description. Id is converted with Convert.ToInt32, so a
        /// non-numeric value throws into the catch below.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Name, string Id)
        {
            LazyCache.IAppCache cache = new LazyCache.CachingService();
            if (!AllowDelete)
                return Forbid();
            try
            {
                // The lookup is limited to the session user's organisation. No matching record
                // means Forbid, and the delete runs only after this check.
                List<Core.Business.Hrm.EmployeeBE.ConnectTypeMaster> ownedRecord = await DBObject.GetConnectTypeMasterDetails(SessionHelper.SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id), "", "", 0);
                if (ownedRecord == null || ownedRecord.Count == 0)
                    return Forbid();
                int ret = 0;
                ret = await this.DBObject.DeleteConnectType(Convert.ToInt32(Id));

                // A negative result is taken to mean the row is still referenced, which gives the
                // Referred record message.
                if (ret >= 0)
                {
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(
                             LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                             LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                             LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                             (int)LordeFen.Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.ConnectTypeMaster,
                             LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Delete.ToString(),
                             0, Name,
                             LordeFen.Infrastructure.Helper.clAuditLog.AuditType.HRM
                            );

                    // Removes the dropdown cache entry under the same key that CommonConnectType
                    // removes after create and update.
                    cache.Remove("LoadHealthConnectTypeDropDowns");
                    TempData["Message"] = "Record Deleted";
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });

                }
                else
                    TempData["ErrorMessage"] = "Referred record cannot be Deleted";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Reached on failure or exception; redirects using ConnectTypeId, which comes from the
            // bound form field.
            return RedirectToPage("./Update", "", new { connecttypeid = LordeFen.Core.Common.Common.Encode(this.ConnectTypeId.ToString()), hdnNavId = hdnNavId });
        }

        #endregion
        /// <summary>
        /// Returns 1 on success and 0 on failure, with the reason written to TempData.
        /// </summary>
        private async Task<int> UpdateConnectTypeMaster()
        {
            connecttypeid= LordeFen.Core.Common.Common.Decode(connecttypeid);
            bool IsReferedResult = false;
            // References are checked only when the record is being marked obsolete; an active save
            // skips the lookup. For example, ticking IsObsolete on a referenced type stops here
            // with Referred record cannot be InActive, and nothing is written.
            if (IsObsolete)
            {
                IsReferedResult = await IsReferedInTransaction(Convert.ToInt32(connecttypeid));
                if (IsReferedResult)
                {
                    TempData["ErrorMessage"] = "Referred record cannot be InActive";
                    return 0;
                }
            }
            Core.Business.Hrm.EmployeeBE.ConnectTypeMaster ConnectTypeMasterData = new Core.Business.Hrm.EmployeeBE.ConnectTypeMaster();
            ConnectTypeMasterData.Code = Code;
            ConnectTypeMasterData.Title = Name;
            ConnectTypeMasterData.IsObsolete = IsObsolete;
            ConnectTypeMasterData.CreatedUserId = SessionHelper.SecuritySession.UserProfile.UserId;
            ConnectTypeMasterData.HealthCounsellingMainTypeId = HCMainTypeId;
            // A positive Id sends CreateOrUpdateCTM down its update path and makes ValidateData
            // ignore this row's own title and code.
            ConnectTypeMasterData.Id = Convert.ToInt32(connecttypeid);

            IDictionary<string, string> result = null;

            var resu = await _Common.CreateOrUpdateCTM(ConnectTypeMasterData);
            result = resu;
            if (result != null)
            {
                if (result["Id"].ToString() == "1")
                {
                    TempData["Message"] = result["Tempvalue"].ToString();
                    return 1;

                }
                else if (result["Id"].ToString() == "2")
                {
                    TempData["ErrorMessage"] = result["Tempvalue"].ToString();
                    return 0;

                }
            }
            return 0;
        }

        /// <summary>
        /// Asks CommonUtilityDB.CheckForReferalIntigrity whether this row of
        /// sHrm_tEmployeeConnectTypeMaster is referenced, with IsScreenNameReturn off; true means
        /// it is referenced.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB CommObj = new CommonUtilityDB(strConnectionString);
            CommonUtility com = new CommonUtility();
            com.TableEnumValue = Core.Framework.DatabaseBE.TableEnum.sHrm_tEmployeeConnectTypeMaster;
            com.IsScreenNameReturn = false;
            com.TableRowId = Convert.ToInt32(tableRowId);
            bool Isrefered = await CommObj.CheckForReferalIntigrity(com);

            return Isrefered;
        }
    }
}
