/*
 * Loads, edits and deletes a single wellness beneficiary type record identified by an encoded Id.
 * OnGet decodes the Id and fetches the record. It fills the form, stores the fetched list in
 * SupportSession, and keeps the code in TempData for the delete audit. OnPost saves through
 * WellnessBeneficiaryTypeMasterCommon, the same helper the create page uses. OnPostDelete first
 * runs IsReferedInTransaction against the session list, then deletes. Failures redirect back to
 * Update with the Id re-encoded, so OnGet reloads the stored values and shows the TempData
 * message. WellnessBeneficiaryTypeMasterCommon maps the database status of a save to a "1"/"2"
 * code, a message, and an audit entry.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using System.Collections.Generic;
using System.Linq;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

using log = Serilog.Log;
using Microsoft.Extensions.Options;
using LordeFen.SessionHelper;
using SessionHelper = LordeFen.SessionHelper;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Support.ClaimDA;
using LordeFen.Core.Business.Support.ClaimBE;
using LordeFen.Core.Common;
using System.Collections;

namespace LordeFen.Web.Pages.Pages.Common.Master.WellnessBeneficiaryTypeMaster
{
    using WellnessBeneficiaryTypeMaster = LordeFen.Core.Business.Support.OtherBE.WellnessBeneficiaryTypeMaster;

    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// This is resolved from configuration in the constructor and shared by clConnObj, _Common
        /// and each WellnessDB built here.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; set; }


        [Required]
        [BindProperty]
        public string WellnessBeneficiaryTypeCode { get; set; }


        [Required]
        [BindProperty]
        public string WellnessBeneficiaryTypeTitle { get; set; }
        /// <summary>
        /// This holds the posted value as a string; the handlers use their own decoded Id parameter
        /// instead.
        /// </summary>
        [Required]
        [BindProperty]
        public string Id { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        /// <summary>
        /// A new connection helper is built on each access; IsReferedInTransaction uses it to run
        /// the usage query.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public WellnessBeneficiaryTypeMasterCommon _Common { get { return new WellnessBeneficiaryTypeMasterCommon(strConnectionString); } }


        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SupportScreenId.Other.WellnessBeneficiaryTypeMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.WellnessBeneficiaryTypeMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.WellnessBeneficiaryTypeMaster, PermissionType.Delete);
            }
            catch
            {

            }
        }

        public async Task<IActionResult> OnGet(string Id)
        {

            try
            {

                // An empty Id skips the load and renders an empty form.
                if (Id != "")
                {
                    // The route carries the Id encoded; Encode and Decode are paired across every
                    // redirect in this class.
                    Id = LordeFen.Core.Common.Common.Decode(Id);
                    WellnessDB MasterServiceClient = new WellnessDB(strConnectionString);
                    WellnessBeneficiaryTypeMaster WellnessBeneficiaryTypeMasterData = new WellnessBeneficiaryTypeMaster();
                    WellnessBeneficiaryTypeMasterData.Id = Convert.ToInt32(Id);
                    WellnessBeneficiaryTypeMasterData.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                    List<WellnessBeneficiaryTypeMaster> _WellnessBeneficiaryTypeDataList = await MasterServiceClient.GetWellnessActivityMaster(WellnessBeneficiaryTypeMasterData);
                    
                        // When no row matches, this is null, and reading Code below throws. The
                        // catch then reports "No Record Found" and returns to Index.
                        WellnessBeneficiaryTypeMasterData = _WellnessBeneficiaryTypeDataList.FirstOrDefault();
                        // IsReferedInTransaction reads the first entry of this list during a later
                        // delete.
                        SupportSession.WellnessBeneficiaryTypeMasterList = _WellnessBeneficiaryTypeDataList;

                    WellnessBeneficiaryTypeCode = WellnessBeneficiaryTypeMasterData.Code;
                    WellnessBeneficiaryTypeTitle = WellnessBeneficiaryTypeMasterData.Title;
                    IsObsolete = WellnessBeneficiaryTypeMasterData.IsObsolete;
                    // TempData keeps this for the following request, so the delete audit can name
                    // the code; it is read with ?. in case it is gone.
                    TempData["Code"] = WellnessBeneficiaryTypeCode;

                }

            }
            catch (Exception ex)
            {
                log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "No Record Found";
                return RedirectToPage("./Index", new
                {
                    hdnNavId
                });
            }

            return Page();

        }
        /// <summary>
        /// Deletes the record after checking it is not used elsewhere. Each outcome except success
        /// redirects back to Update with the Id re-encoded.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            // Decoding runs outside the try, before any database work.
            Id = LordeFen.Core.Common.Common.Decode(Id);
            try
            {
                int Result = 0;
                WellnessDB MasterServiceClient = new WellnessDB(strConnectionString);
                // The delete call takes a WellnessActivity entity carrying only the Id and
                // organisation.
                WellnessActivity WellnessActivityMasterEntity = new WellnessActivity();
                WellnessActivityMasterEntity.Id = Convert.ToInt32(Id);
                WellnessActivityMasterEntity.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                bool checkifreferedintransaction = false;
                // This runs before the delete, so a record that is in use is never passed to the
                // delete call.
                checkifreferedintransaction = await IsReferedInTransaction();
                if (checkifreferedintransaction)
                {
                    
                    TempData["ErrorMessage"] = "Referred record can not be deleted";
                    return RedirectToPage("./Update", "", new
                    {
                        Id = Core.Common.Common.Encode(Id.ToString()),
                        hdnNavId
                    });
                }
                // Returns a status: -101 is treated as a referenced record, and the
                // DBOperationStatus values select the other outcomes.
                Result = await MasterServiceClient.DeleteWellnessActivityBeneficiaryTypeMaste(WellnessActivityMasterEntity);
                if (Result != -101)
                {
                    // Only the Failed and Success statuses are handled. Any other value falls
                    // through to the redirect at the end with no message set.
                    switch (Result)
                    {
                        case (int)DBOperationStatus.Failed:
                            TempData["ErrorMessage"] = "Error on Deletion";
                            break;

                        case (int)DBOperationStatus.Success:
                            // Here the screen id is passed as a literal rather than through
                            // SupportScreenId.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9030, "Delete", 0, "Id-" + Id + ",Code-" + TempData["Code"]?.ToString(), (int)AuditActivityScenario.Support, (int)ReferenceType.ColleagueSupport);
                            TempData["Message"] = "Deleted Successfully";
                            // A successful delete leaves this record's page, since the record no
                            // longer exists.
                            return RedirectToPage("./Create", new
                            {
                                hdnNavId
                            });
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                }
            }
            catch (Exception ex)
            {

                log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";

            }


            // Redirecting to Update triggers OnGet, which reloads the record and shows any
            // TempData message.
            return RedirectToPage("./Update", "", new
            {
                Id = Core.Common.Common.Encode(Id.ToString()),
                hdnNavId
            });
        }
        /// <summary>
        /// Saves edits through the shared helper. A "1" result goes to Create; anything else
        /// redirects back here, where OnGet reloads the stored values.
        /// </summary>
        public async Task<IActionResult> OnPost(string Id)
        {
            Id = LordeFen.Core.Common.Common.Decode(Id);
            // An invalid form re-renders without redirecting, so the posted values stay on screen.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return Page();
            }
            try
            {
                WellnessBeneficiaryTypeMaster WellnessBeneficiaryTypeMasterData = new WellnessBeneficiaryTypeMaster();
                if (ModelState.IsValid)
                {


                    WellnessBeneficiaryTypeMasterData.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                    WellnessBeneficiaryTypeMasterData.Code = WellnessBeneficiaryTypeCode;
                    WellnessBeneficiaryTypeMasterData.Title = WellnessBeneficiaryTypeTitle;
                    WellnessBeneficiaryTypeMasterData.CreatedUserId = SecuritySession.UserProfile.UserId;
                    WellnessBeneficiaryTypeMasterData.IsObsolete = IsObsolete;
                    // An empty decoded Id leaves Id at 0, which the shared helper passes to the
                    // save as a new record.
                    if (!string.IsNullOrEmpty(Id.ToString()))
                    {
                        WellnessBeneficiaryTypeMasterData.Id = Convert.ToInt32(Id);
                    }
                    else
                    {
                        WellnessBeneficiaryTypeMasterData.Id = 0;
                    }
                    IDictionary<string, string> dictVal = null;
                    dictVal = await _Common.CreateOrUpdateWellnessBeneficiaryType(WellnessBeneficiaryTypeMasterData);
                    if (dictVal != null)
                    {
                        if (dictVal["Id"].ToString() == "1")
                        {
                            TempData["Message"] = dictVal["Tempvalue"].ToString();
                            return RedirectToPage("./Create", new
                            {
                                hdnNavId
                            });
                        }
                        else if (dictVal["Id"].ToString() == "2")
                        {
                            // The redirect below keeps this message, but the form shows the
                            // reloaded database values, not the rejected input.
                            TempData["ErrorMessage"] = dictVal["Tempvalue"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", "", new
            {
                Id = Core.Common.Common.Encode(Id.ToString()),
                hdnNavId
            });

        }

        /// <summary>
        /// Returns true when the usage query counts the record as referenced. The id checked is the
        /// first entry of the session list stored by OnGet, not the posted Id. The method therefore
        /// expects OnGet to have run for this record and the list to hold at least one entry.
        /// </summary>
        private async Task<bool> IsReferedInTransaction()
        {
            WellnessBeneficiaryTypeMaster _request = new WellnessBeneficiaryTypeMaster();
            int IntWBTId = 0;
            if (SupportSession.WellnessBeneficiaryTypeMasterList != null)
            {
                if (SupportSession.WellnessBeneficiaryTypeMasterList[0].Id > 0)
                {
                    IntWBTId = SupportSession.WellnessBeneficiaryTypeMasterList[0].Id;
                }
                _request.Id = IntWBTId;
                _request.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                string Query = SQL_QUERY.getWBeneficiaryTypeUsedInTransaction;

                // An id of 0 skips the query and reports the record as not referenced.
                if (Core.Common.Common.CheckNullInt(IntWBTId) != 0)
                {
                    DataSet dataSet = await clConnObj.getDataSetAsync(Query, CommandType.Text,
                     clConnObj.GetSqlParam("@rWellnessId", System.Data.SqlDbType.Int, IntWBTId.ToString()));

                    // The first cell of the first row is read as a count; any value above 0 means
                    // the record is referenced.
                    if (Core.Common.Common.CheckDsIsNull(dataSet) && Core.Common.Common.CheckNullInt(dataSet.Tables[0].Rows[0][0]) > 0)
                    {
                        return true;
                    }

                }
            }
            return false;
        }


    }


    /// <summary>
    /// Shared by the create and update pages. It runs the save and turns its database status into a
    /// code and message pair, and it writes the audit entry when the save succeeds.
    /// </summary>
    public class WellnessBeneficiaryTypeMasterCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public WellnessBeneficiaryTypeMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Example: a status of -101 returns {"Id":"2","Tempvalue":"Code Already Exists"}. An
        /// Updated or Success status returns Id "1" after writing an audit entry naming the code
        /// and title.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdateWellnessBeneficiaryType(WellnessBeneficiaryTypeMaster WellnessBeneficiaryTypeMasterData)
        {
            int Result = 0;
            WellnessDB MasterServiceClient = new WellnessDB(strConnectionString);
            // One save call serves both paths; the entity's Id (0 or an existing value) is passed
            // through to it unchanged.
            Result = (int)await MasterServiceClient.CreateWellnessBeneficiaryTypeMaster(WellnessBeneficiaryTypeMasterData);

            // Updated and Success share code "1" but get different audit actions and messages.
            if (Result == (int)DBOperationStatus.Updated)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.WellnessBeneficiaryTypeMaster, "Update", 0, "Code-" + WellnessBeneficiaryTypeMasterData.Code.ToString() + ",Title-" + WellnessBeneficiaryTypeMasterData.Title, (int)AuditActivityScenario.Support, (int)ReferenceType.ColleagueSupport);
                return new Dictionary<string, string>
                        { { "Id","1"},
                            {"Tempvalue","Updated SuccessFully" }};
            }
            else if (Result == (int)DBOperationStatus.Success)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.WellnessBeneficiaryTypeMaster, "Create", 0, "Code-" + WellnessBeneficiaryTypeMasterData.Code.ToString() + ",Title-" + WellnessBeneficiaryTypeMasterData.Title, (int)AuditActivityScenario.Support, (int)ReferenceType.ColleagueSupport);
                return new Dictionary<string, string>
                        { { "Id","1"},
                            {"Tempvalue","Created SuccessFully" }};
            }
            else if (Result == -101)
            {
                return new Dictionary<string, string>
                        { { "Id","2"},
                            {"Tempvalue","Code Already Exists" }};
            }
            else if (Result == -104)
            {
                return new Dictionary<string, string>
                        { { "Id","2"},
                            {"Tempvalue","Item Already Exists" }};
            }
            else
            {
                // Any other status, including Failed, gives the generic save error.
                return new Dictionary<string, string>
                        { { "Id","2"},
                            {"Tempvalue","Error in Saving Data" }};
            }
        }


    }
}
