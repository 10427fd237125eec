/*
 * Backs the page for viewing, editing and deleting one permit section. OnGet decodes the Id from
 * the query and loads that row into the bound properties, falling back to the Index page when
 * anything throws. OnPost rebuilds the entity from the form, refuses to mark it obsolete while
 * other records refer to it, and saves it through CommonPermitSectionMaster; OnPostDelete deletes
 * by id through CommonUtilityDB. Results reach the user through TempData across a redirect, either
 * to the Create page on success or back to this page with the re-encoded id.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Safety.PermitBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Safety.PermitDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;

namespace LordeFen.Web.Pages.Pages.Safety.Permit.PermitSectionMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString = null;

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        public bool EnableEdit { get; set; }
        public bool EnableDelete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string Name { set; get; }

        [BindProperty]
        public int PermitId { get; set; }

        [BindProperty]
        public string Code { set; get; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int OrderIndex { set; get; }

        public CommonPermitSectionMaster _Common => new CommonPermitSectionMaster(strConnectionString);

        public UpdateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            // Edit and delete permissions are computed here on every request, and OnPostDelete
            // relies on AllowDelete being set before it runs; a throw earlier in this block leaves
            // both flags false.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = base.SetScreenTitle((int)BaseFrameworkBE.SafetyScreenId.Permit.PermitSectionMaster, strConnectionString);
                // Get Screen Permissions //
                this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        PermitSectionMasterDB CountryDBObject => new PermitSectionMasterDB(strConnectionString);

        private void GetPermission()
        {
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Permit.PermitSectionMaster, BaseFrameworkBE.PermissionType.Update);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Permit.PermitSectionMaster, BaseFrameworkBE.PermissionType.Delete);
        }
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The Id arrives encoded and must be decoded before use; a non-numeric decoded id
                // makes Convert.ToInt32 in GetSelectedCountryDetails throw, and the catch below
                // handles it.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                await this.GetSelectedCountryDetails(Id);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = this.hdnNavId });
            }
            return Page();
        }
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // Success redirects to the Create page rather than back here, and the success
                // message travels in TempData.
                if (await this.CreateOrUpdatePermit() == 1)
                {
                    return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Failure redirects back to this page instead of re-rendering it. OnGet then reloads
            // the row from the database, so the values the user typed are not kept, while the
            // error message survives the redirect in TempData.
            return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(this.PermitId.ToString()), hdnNavId = this.hdnNavId });
        }

        public async Task<IActionResult> OnPostDelete(string Code, string Id)
        {
            try
            {
                // When delete is not allowed, the still-encoded Id is passed back unchanged, so
                // the redirect lands on the same record.
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                    return RedirectToPage("./Update", "", new { Id = Id, hdnNavId = this.hdnNavId });
                }
                Code = LordeFen.Core.Common.Common.Decode(Code);
                Id = LordeFen.Core.Common.Common.Decode(Id);
                int returnValue = 0;
                CommonUtilityDB commonDBObj = new CommonUtilityDB(strConnectionString);
                // DeleteRecord receives the decoded id as a long along with the permit section
                // table name. Its status is read as 0 for failure, 1 for deleted and -101 when
                // other records refer to the row.
                returnValue = await commonDBObj.DeleteRecord(SecuritySession.UserProfile.OrgId, Convert.ToInt64(Id), "sPermit.PermitSectionMaster");
                // Any other status falls through to the final redirect with no message set.
                switch (returnValue)
                {
                    case 0:
                        {
                            TempData["ErrorMessage"] = "Error on loading data";
                            break;
                        }
                    case 1:
                        {
                            // The audit entry is written only after a confirmed delete, with the
                            // decoded Code as its detail.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SafetyScreenId.Permit.PermitSectionMaster, "Delete", 0, Code, (int)BaseFrameworkBE.RefFormOperationP4Elements.Safety, 2023, false, false, null);

                            TempData["Message"] = "Record Deleted";
                            return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });

                        }
                    case -101:
                        {
                            TempData["ErrorMessage"] = "Referred Record cannot be Deleted";
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // On the normal path Id has been decoded by this point, so it is encoded again for the
            // query string.
            return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id), hdnNavId = this.hdnNavId });
        }

        public async Task<int> CreateOrUpdatePermit()
        {
            LordeFen.Core.Business.Safety.PermitBE.PermitSectionMaster _Master = new LordeFen.Core.Business.Safety.PermitBE.PermitSectionMaster();
            _Master.Name = Name;
            _Master.Code = Code;
            _Master.Id = PermitId;
            _Master.CreatedBy = SecuritySession.UserProfile.UserId;
            // The form's IsObsolete value is stored as the entity's IsActive.
            _Master.IsActive = IsObsolete;
            _Master.OrderIndex = OrderIndex;
            bool isReferedInTransaction = false;
            // The referral check runs only when the record is being marked obsolete; if it finds
            // references, the save is skipped and 0 is returned with an error message.
            if (IsObsolete)
            {
                isReferedInTransaction = await this.IsReferedInTransaction(Convert.ToInt32(PermitId));
                if (isReferedInTransaction)
                {
                    TempData["ErrorMessage"] = "Referred Record cannot be InActive";
                    return 0;
                }
            }
            IDictionary<string, string>? MasterData = null;
            MasterData = await _Common.CreateOrUpdatePermit(_Master, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.StoreLocationId);


            if (MasterData != null)
            {
                if (MasterData["Id"].ToString() == "1")
                {
                    TempData["Message"] = MasterData["Tempvalue"].ToString();
                    // Code and Name are cleared after a successful save, and the caller then
                    // redirects.
                    this.SetClear();
                    return 1;
                }
                else if (MasterData["Id"].ToString() == "2")
                {
                    TempData["ErrorMessage"] = MasterData["Tempvalue"].ToString();
                    return 0;
                }
            }
            // Reached when the result is null or its Id is neither "1" nor "2".
            TempData["ErrorMessage"] = "Error in Updation";
            return 0;

        }
        private async Task GetSelectedCountryDetails(string Id)
        {
            var Master = new LordeFen.Core.Business.Safety.PermitBE.PermitSectionMaster();
            // An empty Id only sets an error message, and OnGet still renders the page with
            // default values.
            if (!string.IsNullOrEmpty(Id))
            {

                // Fetches by the decoded id with empty code and name filters, and uses only the
                // first returned row.
                var searchresult = await CountryDBObject.GetAvailablePermits(SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id), "", "", SecuritySession.UserProfile.StoreLocationId);

                if (searchresult != null)
                {
                    Name = searchresult[0].Name;
                    Code = searchresult[0].Code;
                    IsObsolete = searchresult[0].IsActive;
                    PermitId = searchresult[0].Id;
                    OrderIndex = searchresult[0].OrderIndex;

                }
                else
                {
                    TempData["ErrorMessage"] = "Error on Loading";
                }
            }
            else
            {
                TempData["ErrorMessage"] = "Error on Loading";
            }
        }

        private void SetClear()
        {
            Code = "";
            Name = "";
        }
        /// <summary>
        /// Asks CommonUtilityDB whether other records refer to the given permit section row. A true
        /// result means the row is referenced, which in CreateOrUpdatePermit blocks marking it
        /// obsolete.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            bool blnRefered;
            CommonUtilityDB objCommonUtilityDB = new CommonUtilityDB(strConnectionString);
            CommonUtility patDetails = new CommonUtility();
            patDetails.TableEnumValue = Core.Framework.DatabaseBE.TableEnum.sPermit_tPermitSectionMaster;
            patDetails.IsScreenNameReturn = false;
            patDetails.TableRowId = Convert.ToInt32(tableRowId);
            blnRefered = await objCommonUtilityDB.CheckForReferalIntigrity(patDetails);
            return blnRefered;
        }
    }
}
