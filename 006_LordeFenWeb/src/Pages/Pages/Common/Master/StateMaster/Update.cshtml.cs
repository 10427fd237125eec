/*
 * Edits or deletes one state record. OnGet decodes the Id from the link, loads the country list
 * and fills the bound fields from StateMasterDB.StateExists. OnPost refuses to mark a referenced
 * state obsolete, saves through StateMasterCommon.CreateOrUpdateState and then redirects.
 * OnPostDelete decodes the name and id and deletes the row through CommonUtilityDB.DeleteRecord.
 * Each POST handler ends in a redirect, so its result reaches the next page through TempData, and
 * hdnNavId is passed on with every redirect.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master.StateMaster
{
    public class UpdateModel : MasterPageModel
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public string StateName { get; set; }

        [BindProperty]
        public int StateId { get; set; }

        [BindProperty]
        public int CountryId { get; set; }

        [BindProperty]
        public string Country { get; set; }

        [BindProperty]
        public List<SelectListItem> CountryList { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// A fresh StateMasterDB is built on each access from the connection options set in the
        /// constructor.
        /// </summary>
        private StateMasterDB StateDBObject => new StateMasterDB(strConnectionString);
        public StateMasterCommon _StateMasterCommon => new StateMasterCommon(strConnectionString);
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Failures are logged and swallowed. Steps after the failing one are skipped, so the
            // permission flags can stay false and hdnNavId null.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(CommonScreenId.Master.StateMaster, strConnectionString);
                GetPermission();
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.StateMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.StateMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.StateMaster, PermissionType.Delete);
        }

        /// <summary>
        /// The Id arrives encoded and is decoded before conversion. A decode, conversion or
        /// database exception sends the user to Index with "Record Not Found". A missing record or
        /// an Id of 0 is handled inside GetSelectedStateDetails instead, and this page still
        /// renders with empty fields.
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                // Countries are loaded before the record, so the dropdown is filled even if the
                // lookup leaves the fields blank.
                CountryList = await _StateMasterCommon.LoadCountry(0);
                await GetSelectedStateDetails(Convert.ToInt32(Id));
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = this.hdnNavId });
            }
            return Page();
        }

        /// <summary>
        /// Post-redirect-get. On success the user goes to Create, where the TempData message is
        /// shown. Otherwise the page reloads itself with the re-encoded StateId, so the form shows
        /// the stored values, not the rejected input.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                long retvalue = await UpdateStateMaster();
                // UpdateStateMaster returns 1 only when the save succeeded. It returns 0 for the
                // referenced-obsolete refusal and for every save failure.
                if (retvalue == 1)
                {
                    return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                }
                return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(StateId.ToString()), hdnNavId = hdnNavId });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(StateId.ToString()), hdnNavId = hdnNavId });
            }
        }

        /// <summary>
        /// Name and Id arrive encoded. Name is used only as the title of the audit entry.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Name, string Id)
        {
            try
            {
                Name = LordeFen.Core.Common.Common.Decode(Name);
                Id = LordeFen.Core.Common.Common.Decode(Id);
                int retvalue = 0;
                CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
                retvalue = await commonUtilityDB.DeleteRecord(0, Convert.ToInt64(Id), "sCommon.tStateMaster");
                // A result of -101 gets its own message, and the user is redirected back to this
                // record before the switch runs.
                if (retvalue == -101)
                {
                    TempData["ErrorMessage"] = "Referred Record cannot be Deleted";
                    return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
                }
                // A result of 0 sets a generic error and falls through to the redirect back to
                // Update. A result of 1 audits the deletion and goes to Create, since the record
                // no longer exists. Any other code returns to Update with no message.
                switch (retvalue)
                {
                    case 0: TempData["ErrorMessage"] = "Error on loading data"; break;
                    case 1:
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                            8, "Delete", 0, Name, 3, 2023, false, false, null);
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                }
                return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
            }

        }

        /// <summary>
        /// Fills the bound fields only when StateExists returns a record for the user's OrgId. An
        /// Id of 0 or no match sets an error message and leaves the fields at their defaults.
        /// </summary>
        private async Task GetSelectedStateDetails(int Id)
        {
            if (Id != 0)
            {
                LordeFen.Core.Application.MasterBE.StateMaster? Data = await StateDBObject.StateExists(SecuritySession.UserProfile.OrgId, Id);
                if (Data != null)
                {
                    StateName = Data.Title;
                    StateId = Data.Id;
                    CountryId = Data.CountryId;
                    IsObsolete = Data.IsObsolete;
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

        /// <summary>
        /// StateId must be positive for CreateOrUpdateState to take its update branch. With 0 it
        /// would create a new state instead.
        /// </summary>
        private async Task<long> UpdateStateMaster()
        {
            LordeFen.Core.Application.MasterBE.StateMaster stateMaster = new LordeFen.Core.Application.MasterBE.StateMaster();
            stateMaster.Title = StateName;
            stateMaster.CountryId = CountryId;
            stateMaster.IsObsolete = IsObsolete;
            stateMaster.Id = StateId;
            stateMaster.OrgId = SecuritySession.UserProfile.OrgId;
            bool isReferenced = false;
            // The reference check runs only when the state is being marked obsolete, and a
            // referenced state is refused before any save.
            if (IsObsolete)
            {
                isReferenced = await IsReferedInTransaction(Convert.ToInt32(StateId));
                if (isReferenced)
                {
                    TempData["ErrorMessage"] = "Referred Record cannot be InAcive";
                    return 0;
                }
            }
            IDictionary<string, string>? result = null;
            result = await _StateMasterCommon.CreateOrUpdateState(stateMaster);
            // A null result, or an Id other than "1" or "2", falls through to the generic update
            // error.
            if (result != null)
            {
                if (result["Id"].ToString() == "1")
                {
                    TempData["Message"] = result["Tempvalue"].ToString();
                    return 1;
                }
                if (result["Id"].ToString() == "2")
                {
                    TempData["ErrorMessage"] = result["Tempvalue"].ToString();
                    return 0;
                }
            }
            TempData["ErrorMessage"] = "Error in Updation";
            return 0;
        }

        /// <summary>
        /// Asks CommonUtilityDB about one tStateMaster row, without screen names, and returns its
        /// answer unchanged.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            var _dbObj = new CommonUtilityDB(strConnectionString);
            CommonUtility commonUtilityModel = new CommonUtility();
            commonUtilityModel.TableEnumValue = TableEnum.tStateMaster;
            commonUtilityModel.IsScreenNameReturn = false;
            commonUtilityModel.TableRowId = Convert.ToInt32(tableRowId);
            bool isReferenced = await _dbObj.CheckForReferalIntigrity(commonUtilityModel);
            return isReferenced;
        }

    }
}
