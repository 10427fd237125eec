/*
 * Page model for viewing, editing and deleting one general template. GET decodes the id, loads the
 * record through the shared list query, and fills the bound fields and the group dropdown. POST
 * checks edit permission and validation, refuses to mark a record obsolete while it is referenced,
 * then saves through the shared add/update procedure. The Delete post handler checks delete
 * permission and removes the row through CommonUtilityDB. Each outcome stores a TempData message
 * and redirects either to the index or back here with the id encoded again.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.GeneralTemplateMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Both are set once in the constructor and checked at the start of OnPost and
        /// OnPostDelete.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty] public int? hdnNavId { get; private set; }
        #region properties
        [BindProperty] public int MainId { get; set; }
        [BindProperty] public int GeneralTemplateMasterListId { get; set; }
        [BindProperty] public string Code { get; set; }
        [BindProperty][Required] public string Title { get; set; }
        [BindProperty] public int GeneralTemplateGroupId { get; set; }
        [BindProperty] public int OrderIndex { get; set; }
        /// <summary>
        /// Held as a string; OnPost compares it to "true" exactly, so only that lowercase value
        /// triggers the referral check.
        /// </summary>
        [BindProperty] public string IsObsolete { get; set; }
        [BindProperty] public int CreatedUserId { get; set; }
        public List<SelectListItem> ddlGeneralTemplateGroup { get; set; }

        private Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();

        #endregion

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)ClinicalInformationScreenId.Examination.GeneralTemplateMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public CommonGeneralTemplateMastercs _common => new CommonGeneralTemplateMastercs(strConnectionString);
        /// <summary>
        /// Builds a new CommonUtilityDB on every read, used for both the delete and the referral
        /// check.
        /// </summary>
        public CommonUtilityDB _CommonDB { get => new CommonUtilityDB(strConnectionString); }
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Examination.GeneralTemplateMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Examination.GeneralTemplateMaster, PermissionType.Delete);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Id arrives encoded. After decoding, int.Parse throws on anything non-numeric, and the
        /// catch turns that into a "Record Not Found" redirect; an id of 0 or less renders the page
        /// with no record and no dropdown.
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                if (int.Parse(Id) > 0)
                {

                    DataSet ds;
                    // On GET, Code and Title are null and the group id is 0, so only the decoded
                    // id and the session organisation carry real values.
                    ds = await _common.GetAvailableGeneralTemplateDetail(Convert.ToInt32(Id), SecuritySession.UserProfile.OrgId, (Code == null ? "" : Code), (Title == null ? "" : Title), GeneralTemplateGroupId, true);

                    // If several rows come back the last one wins, and with no rows the fields
                    // keep their defaults. A DataSet with no table makes Tables[0] throw, which
                    // leads to the redirect.
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        Code = dr["GeneralTemplateCode"].ToString();
                        Title = dr["GeneralTemplateName"].ToString();
                        // The group id must fit a byte (0 to 255) and OrderIndex a short, or the
                        // conversion throws and the record is reported as not found.
                        GeneralTemplateGroupId = Convert.ToByte(dr["GeneralTemplateGroupId"]);
                        OrderIndex = Convert.ToInt16(dr["OrderIndex"]);
                        IsObsolete = dr["IsObsolete"].ToString();
                        MainId = Convert.ToInt32(dr["Id"]);
                    }
                    ddlGeneralTemplateGroup = await _common.FillGeneralTemplateGroup();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId });

            }
            return Page();
        }

        public async Task<IActionResult> OnPost()
        {
            IAppCache cache = new CachingService();
            // Permission is checked before validation, so a user without edit rights goes to the
            // index even with invalid input.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to update this record";
                return RedirectToPage("./Index", new { hdnNavId });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required fields";
                // Redirecting to Update reloads the record from the database, so the values in the
                // rejected form are not kept.
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(MainId.ToString()), hdnNavId });
            }
            try
            {
                if (ModelState.IsValid)
                {
                    // Check for is referral integrity
                    bool isReferred = false;
                    // Marking a record obsolete first asks IsReferedInTransaction, and a
                    // referenced record returns with an error without any update.
                    if (IsObsolete == "true")
                    {
                        isReferred = await IsReferedInTransaction(Convert.ToInt32(MainId));
                        if (isReferred)
                        {
                            TempData["ErrorMessage"] = "Referred record cannot be InActive";
                            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(MainId.ToString()), hdnNavId });
                        }
                    }


                    // MainId comes from the bound form field; 0 or less makes the helper skip the
                    // database and return an error message.
                    keyValuePairs = await _common.UpdateGeneralTemplateGroup(MainId, SecuritySession.UserProfile.OrgId, Code, Title, GeneralTemplateGroupId, OrderIndex, IsObsolete, CreatedUserId);

                    if (keyValuePairs != null)
                    {
                        if (keyValuePairs["Id"].ToString() == "1")
                        {
                            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadGeneralTemplateGroupLists");
                            TempData["Message"] = keyValuePairs["TempData"].ToString();

                            // Success goes to the index; every other path falls through to the
                            // redirect at the end.
                            return RedirectToPage("./Index", new { hdnNavId });

                        }
                        else if (keyValuePairs["Id"].ToString() == "2")
                        {
                            // Id "2" keeps the message and falls through to the final redirect,
                            // which reloads the record.
                            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadGeneralTemplateGroupLists");
                            TempData["ErrorMessage"] = keyValuePairs["TempData"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Updating Data";
            }
            // Reached on a reported failure, an exception or a null result; the id is encoded
            // again so OnGet can decode it.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(MainId.ToString()), hdnNavId });
        }

        public async Task<IActionResult> OnPostDelete()
        {
            IAppCache cache = new CachingService();
            // Delete permission is checked first, and without it nothing is deleted.
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete this record";
                return RedirectToPage("./Index", new { hdnNavId });
            }
            try
            {
                // A MainId of 0 or less skips the delete and returns to the Update page with no
                // message.
                if (MainId > 0)
                {
                    int Result = await _CommonDB.DeleteRecord(SecuritySession.UserProfile.OrgId, MainId, "sExamination.tGeneralTemplateMaster");
                    // Zero counts as success here; only a negative result produces the
                    // referenced-record message.
                    if (Result >= 0)
                    {
                        cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadGeneralTemplateGroupLists");
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Examination.GeneralTemplateMaster, "Delete", MainId, "Id" + MainId.ToString(), (int)ClinicalInformationScreenId.Examination.GeneralTemplateMaster, (int)AssessmentType.General, false, false, null);
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Index", new { hdnNavId });
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Referred record cannot be Deleted";
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged, and the final redirect still runs without a
                // TempData message.
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(MainId.ToString()), hdnNavId });
        }

        /// <summary>
        /// Asks CheckForReferalIntigrity whether this GeneralTemplateMaster row is referenced,
        /// without screen names. An exception yields false, so OnPost then goes on with the update.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            bool isRefferred = false;
            try
            {
                CommonUtility commonUtility = new CommonUtility();
                commonUtility.TableEnumValue = TableEnum.GeneralTemplateMaster;
                commonUtility.IsScreenNameReturn = false;
                commonUtility.TableRowId = Convert.ToInt32(tableRowId);

                isRefferred = await _CommonDB.CheckForReferalIntigrity(commonUtility);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return isRefferred;
        }
    }
}
