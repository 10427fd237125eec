/*
 * Page model for editing or deleting one checking parameter item. OnGet decodes the Id from the
 * query, loads the dropdown and the record, and copies the first matching row into the bound
 * properties. HiddenId then carries the record id through the form. OnPost validates, refuses to
 * mark a referenced record inactive, saves through the shared AddUpdate method, and redirects back
 * here with the id encoded again, so the form reloads from the database. OnPostDelete removes the
 * row through CommonUtilityDB and moves to the Create page on success.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
using static LordeFen.Web.Pages.Pages.Canteen.CheckingParameterItemMaster.CommonCheckingParameterItemMaster;

namespace LordeFen.Web.Pages.Pages.Canteen.CheckingParameterItemMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public string? ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public int HiddenId { get; set; }
        [BindProperty]
        public int CheckingParameterId { get; set; }
        [BindProperty]
        public int OrderIndex { get; set; }
        [BindProperty]
        public List<SelectListItem> CheckingParameterList { get; set; }
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        public UpdateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
                 Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CanteenScreenId.Master.CheckingParameterItemMaster, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
        public CommonCheckingParameterItemMaster _Common
        {
            get
            {
                return new CommonCheckingParameterItemMaster(strConnectionString);
            }
        }
        /// <summary>
        /// Each read builds a new CommonUtilityDB, which serves the referral check and the delete.
        /// </summary>
        public CommonUtilityDB commonUtilityDB
        {
            get
            {
                return new CommonUtilityDB(strConnectionString);
            }
        }
        /// <summary>
        /// Edit and delete rights are checked separately, so a user may be able to save but not
        /// delete, or the reverse.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Master.CheckingParameterItemMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Master.CheckingParameterItemMaster, PermissionType.Delete);
        }
        /// <summary>
        /// Id arrives encoded and is decoded before Convert.ToInt32. A value that does not convert
        /// throws, is caught below, and leaves the form empty.
        /// </summary>
        public async Task OnGet(string Id)
        {
            try
            {
                CheckingParameterList = await _Common.LoadCheckingParameterDropdown(false, Convert.ToInt16(SessionHelper.SecuritySession.UserProfile.OrgId));
                Id = Core.Common.Common.Decode(Id);
                // The wide date window keeps the date filter from excluding the record, so Id
                // alone narrows the search. OrgId set here is not sent, because the Get method
                // takes the organisation from the session.
                CommonCheckingParameterItemMaster.CheckingParameterItemMaster helper = new CommonCheckingParameterItemMaster.CheckingParameterItemMaster()
                {
                    Id = Convert.ToInt32(Id),
                    OrgId = Convert.ToInt16(SessionHelper.SecuritySession.UserProfile.OrgId),
                    FromDate = Convert.ToDateTime("1900-01-01"),
                    ToDate = Convert.ToDateTime("2050-01-01"),

                };
                var result = await _Common.OnPostCheckingParameterItemMasterGet(helper);
                // Only the first row is used. With no match, the bound properties keep their
                // defaults and the page shows an empty form.
                if (result != null && result.Count > 0)
                {
                    var data = result.FirstOrDefault();
                    HiddenId = data.Id;
                    CheckingParameterId = data.CheckingParameterId;
                    Name = data.Title;
                    IsObsolete = data.IsObsolete;
                    OrderIndex = data.OrderIndex;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // Flag collects the validation results so every check runs. When several fail, the
                // later message replaces the earlier one under the same TempData key: a blank Name
                // plus no parameter shows only "Checking Parameter is required".
                var Flag = true;
                if (!AllowEdit)
                {
                    TempData["ErrorMessage"] = "You do not have permission to modify this record";
                    // Without edit rights nothing is validated or saved.
                    return RedirectToPage("./Update", new { Id = Core.Common.Common.Encode(HiddenId.ToString()), hdnNavId = hdnNavId });
                }
                if (string.IsNullOrEmpty(Name))
                {
                    TempData["ErrorMessage"] = "Name is required";
                    Flag = false;
                }
                if (CheckingParameterId <= 0)
                {
                    TempData["ErrorMessage"] = "Checking Parameter is required";
                    Flag = false;
                }
                // The referral check runs only when the other checks passed and the record is
                // being marked inactive. Clearing IsObsolete never triggers it.
                if (Flag && IsObsolete)
                {
                    Core.Framework.UtilityBE.CommonUtility CheckIT = new Core.Framework.UtilityBE.CommonUtility
                    {
                        TableEnumValue = Core.Framework.DatabaseBE.TableEnum.sCanteen_tCheckingParameterItemMaster,
                        IsScreenNameReturn = false,
                        TableRowId = Convert.ToInt32(HiddenId)
                    };
                    // A true result means another table refers to this row, so deactivation is
                    // refused and nothing is saved.
                    if (await commonUtilityDB.CheckForReferalIntigrity(CheckIT))
                    {
                        TempData["ErrorMessage"] = "Reffered Record Cannot be Inactive";
                        Flag = false;
                    }
                }
                if (Flag)
                {
                    var data = new CommonCheckingParameterItemMaster.CheckingParameterItemMaster();
                    // A HiddenId above zero sends this through AddUpdate's update branch; a
                    // HiddenId of 0 would be handled as a create.
                    data.Id = HiddenId;
                    data.CheckingParameterId = CheckingParameterId;
                    data.Title = Name ?? "";
                    data.IsObsolete = IsObsolete;
                    data.OrderIndex = OrderIndex;
                    var result = await _Common.OnPostCheckingParameterItemMasterAddUpdate(data);
                    if (result != null)
                    {
                        if ((string)(result["Id"].ToString()) == "1")
                        {
                            TempData["Message"] = (string)(result["Tempvalue"].ToString());
                        }
                        else if ((string)(result["Id"].ToString()) == "2")
                        {
                            TempData["ErrorMessage"] = (string)(result["Tempvalue"].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                TempData["Message"] = "Error on loading data";
            }
            // Every outcome, including validation errors, returns here with its messages only in
            // TempData. Unsaved edits are therefore not kept on the reloaded form, which shows the
            // stored values.
            return RedirectToPage("./Update", new { Id = Core.Common.Common.Encode(HiddenId.ToString()), hdnNavId = hdnNavId });

        }
        public async Task<IActionResult> OnPostDelete()
        {
            try
            {
                var result = 0;
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "You do not have permission to delete this record";
                    return RedirectToPage("./Update", new { Id = Core.Common.Common.Encode(HiddenId.ToString()), hdnNavId = hdnNavId });
                }
                // DeleteRecord takes the organisation, the row id and the table name. Its result
                // picks the message: 1 deleted, 0 failure, -101 still referenced.
                result = await commonUtilityDB.DeleteRecord(Convert.ToInt32(SessionHelper.SecuritySession.UserProfile.OrgId), (long)HiddenId, "sCanteen.tCheckingParameterItemMaster");
                if (result == 1)
                {
                    TempData["Message"] = "Deleted Successfully";
                    // The audit is written only after a successful delete, with record id 0 and
                    // the removed id in the description.
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId,
                        (int)CanteenScreenId.Master.CheckingParameterItemMaster, "Delete", 0, "Id-" + HiddenId.ToString(),
                        (int)ModuleId.Canteen, 2023);
                    // The record is gone, so the user is sent to a blank Create page instead of
                    // reloading Update.
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
                else if (result == 0)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (result == -101)
                {
                    TempData["ErrorMessage"] = "Record referred can not be deleted";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Deletion";
            }
            // Any other result returns to the same record with no new message, as do the 0 and
            // -101 cases after setting theirs.
            return RedirectToPage("./Update", new { Id = Core.Common.Common.Encode(HiddenId.ToString()), hdnNavId = hdnNavId });
        }
    }
}
