/*
 * Razor page model for recording a manual event against one asset. The constructor loads the
 * screen title, the status options and the create permission. OnGet defaults the event date to
 * today and, when given an asset code, fills the asset fields through getAssetDetails;
 * OnGetAssetDetails returns one asset's data as JSON for lookups from the page. OnPost checks
 * permission and validation, builds an AssetRecordEvent, saves it through AssetManualEventCommon
 * and, on success, redirects to Update with the new event number; otherwise it shows the page
 * again with a TempData message. Exceptions in the constructor are logged and swallowed, so the
 * page can still be built with a null title or list and AllowCreate false.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master.AssetManualEvent
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration); the injected options are
        /// passed only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public string ScreenName { get; set; }
        /// <summary>
        /// Computed once per request when the constructor runs; OnPost returns Forbid whenever it
        /// is false, including when the permission check threw.
        /// </summary>
        public bool AllowCreate { get; set; }
        #region AssetRecordManual
        [BindProperty]
        public string? AssetOperationalNo { get; set; }

        [Required]
        [BindProperty]
        public int AssetTagId { get; set; }

        [Required]
        [BindProperty]
        public string AssetTag { get; set; }

        [BindProperty]
        public string AssetName { get; set; }

        [BindProperty]
        public string Location { get; set; }

        [BindProperty]
        public string Category { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? EventDate { get; set; }

        [Required]
        [BindProperty]
        public int StatusId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }

        [BindProperty]
        public string? Remark { get; set; }

        #endregion
        /// <summary>
        /// Each read builds a new AssetManualEventCommon from the current field values.
        /// </summary>
        public AssetManualEventCommon _Common => new AssetManualEventCommon(strConnectionString ,configuration);

        /// <summary>
        /// Used by OnGetAssetDetails; getAssetDetails builds its own AssetMasterDB instead.
        /// </summary>
        private AssetMasterDB AssetMasterDBObject => new AssetMasterDB(strConnectionString);
       
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);

                // Shares the asset log screen id with the Index and Update pages, so all three
                // show the same title.
                ScreenName = SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetLog, strConnectionString);
                // Loaded here so that both GET and POST render with status options; OnPost reloads
                // them on its failure paths as well.
                ddlStatus = _Common.BindDropDownListStatus();

                GetPermission();
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            this.configuration = configuration;

        }
        private void GetPermission()
        {
            try
            {
                // If this throws, AllowCreate keeps its default false, and every post is then
                // refused.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.AssetManagement.AssetLog, PermissionType.Create);
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
        }

        public async Task OnGet(string id)
        {
            try
            {
                // Set before the lookup, so the date defaults to today even when no id is given or
                // the lookup fails.
                EventDate = DateTime.Now.Date;
                // Only a non-empty id triggers the asset lookup; with no id the page opens with
                // blank asset fields.
                if (LordeFen.Core.Common.Common.CheckNullString(id) != "")
                {
                    await getAssetDetails(id.ToString());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";

            }
        }
        /// <summary>
        /// Searches the asset master by code within the user's organisation and store location,
        /// with LocationId 0 and an empty Title, then copies the entry whose Code equals the
        /// requested code into the bound fields.
        /// </summary>
        public async Task getAssetDetails(string _AssetCode)
        {
            try
            {
                AssetMaster ds = new AssetMaster();
                AssetMasterDB AssetMasterDBObject = new AssetMasterDB(strConnectionString);


                ds.Code = _AssetCode;
                ds.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                ds.LocationId = 0;
                ds.OrgId = SecuritySession.UserProfile.OrgId; ;
                ds.Title = "";
               

                List<AssetMaster> results;
                // The organisation id is parsed as a short and then widened to int, so a value
                // outside -32768..32767 throws OverflowException, which the catch below reports as
                // a load error.
                results = await AssetMasterDBObject.Get((int)short.Parse(SecuritySession.UserProfile.OrgId.ToString()), ds);

                if (results != null && results.Count > 0) //check data not null
                {
                    // Needs exactly one exact-code match: two matches make SingleOrDefault throw,
                    // and no match leaves ds null, so the next line throws; both cases end in the
                    // catch below.
                    ds = results.SingleOrDefault(x => x.Code == _AssetCode);
                  
                    AssetTagId = ds.Id;
                    AssetTag = ds.Code;
                AssetName = ds.Title;
                Location = ds.LocationTitle;
                Category = ds.CategoryTitle;
                // UsageStatusId becomes the preselected status in the form.
                StatusId = LordeFen.Core.Common.Common.CheckNullInt( ds.UsageStatusId);
                
                }
                else
                {
                    TempData["ErrorMessage"] = "Error on loading data";


                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";

            }

        }
        /// <summary>
        /// Permission is checked before validation, so a user without create rights gets Forbid
        /// even for an invalid form.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (!AllowCreate)
            {
                return Forbid();
            }
            // Validation failures show the page again with the status list reloaded and posted
            // values kept.
            if (ModelState.IsValid == false)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlStatus = _Common.BindDropDownListStatus();
                return Page();
            }
            try
            {
                AssetRecordEvent ObjAssetRecordEvent = new AssetRecordEvent();
                if (ModelState.IsValid)
                {
                    ObjAssetRecordEvent.AssetId = LordeFen.Core.Common.Common.CheckNullInt(AssetTagId);
                    // The posted int status goes through CheckNullString before it is stored on
                    // the event.
                    ObjAssetRecordEvent.StatusId=LordeFen.Core.Common.Common.CheckNullString(StatusId);
                    ObjAssetRecordEvent.Remark = LordeFen.Core.Common.Common.CheckNullString(Remark);
                    // The date is copied only when its string form is non-empty; otherwise the
                    // event keeps the default value of its EventDate.
                    if (LordeFen.Core.Common.Common.CheckNullString(EventDate)!="")
                    {
                        ObjAssetRecordEvent.EventDate = Convert.ToDateTime(EventDate);
                    }
                   

                    // Store location and creator come from the session, never from posted form
                    // values.
                    ObjAssetRecordEvent.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    ObjAssetRecordEvent.CreatedUserId = SecuritySession.UserProfile.UserId;

                    ObjAssetRecordEvent.Id = 0;
                    IDictionary<string, string> resdic = await _Common.CreateOrUpdateAssetManualEvent(ObjAssetRecordEvent);
                    if (resdic != null)
                    {
                        // Only "1" and "2" are handled; any other value falls through to return
                        // Page() with no message.
                        if (resdic["Id"].ToString() == "1")
                        {

                            // Writes a second "Create" audit entry with empty detail text, in
                            // addition to the one written inside CreateOrUpdateAssetManualEvent.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId
                        , SecuritySession.UserProfile.UserId
                        , SecuritySession.UserProfile.SessionId
                        , (int)FinancialManagementScreenId.AssetManagement.AssetLog
                        , "Create", 0, "",
                        (int)ModuleId.FinancialManagement, (int)SubModuleId.FinancialManagement_AssetManagement, false, false);
                            TempData["Message"] = resdic["Tempvalue"].ToString();
                            // TempData keeps the success message across the redirect; Tempvalue1
                            // is the new event Number that Update.OnGet uses as its lookup key.
                            return RedirectToPage("./Update", "", new { id = resdic["Tempvalue1"].ToString() });
                        }
                        else if (resdic["Id"].ToString() == "2")
                        {
                            // The status list set by the constructor is still in place, so the
                            // page can render without reloading it.
                            TempData["ErrorMessage"] = resdic["Tempvalue"].ToString();
                        }

                    }

                }

            }

            catch (Exception ex)
            {
                // Any exception in mapping, saving or auditing lands here; the page is shown again
                // with the posted values and an error message.
                Log.Error(ex, ex.Message);
                ddlStatus = _Common.BindDropDownListStatus();
                TempData["ErrorMessage"] = "Error On Creation";

            }
            return Page();
        }

        /// <summary>
        /// Reached through the Razor Pages named-handler convention (handler=AssetDetails on a
        /// GET); the query key must be AssetCodeCode to bind. A null result serialises as JSON
        /// null.
        /// </summary>
        public async Task<JsonResult> OnGetAssetDetails(string AssetCodeCode)
        {
            // Collect data based on the Code 
            AssetMaster ddldata;
            AssetMaster res = await AssetMasterDBObject.FetchData(SecuritySession.UserProfile.OrgId,AssetCodeCode, "", SecuritySession.UserProfile.StoreLocationId);
            // Return data  
            ddldata = res;
            return new JsonResult(ddldata);
        }
    }
}
